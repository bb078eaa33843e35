/*
 * Blurs the camera image: OnRenderImage shrinks the frame into a quarter-size temporary texture,
 * then repeatedly averages four diagonal taps per pixel while ping-ponging between two
 * quarter-size buffers, and finally copies the last written buffer to the destination. Both
 * drawing helpers bind their source through the global __RenderTex property. They draw a
 * full-target quad once per pass of the shared material and give each vertex four texture
 * coordinates, which the shader blends with weight 0.25 each.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Blur")]
[ExecuteInEditMode]
public class BlurEffect : MonoBehaviour {
	
	/// <summary>
	/// Created on first access and shared by every instance; the inline shader sums four samples of
	/// __RenderTex, one per texture coordinate set, each scaled by 0.25, so the output is their
	/// average.
	/// </summary>
	private static Material m_Material;
    public static Material material {
        get {
            if (m_Material == null) {
                m_Material = new Material(
					@"Shader ""ConeTab"" {
	SubShader { Pass {
 		ZTest Always Cull Off ZWrite Off
		SetTexture [__RenderTex] { combine texture * constant alpha 			constantColor (0,0,0,0.25) } 
		SetTexture [__RenderTex] { combine texture * constant + previous 			constantColor (0,0,0,0.25) }
		SetTexture [__RenderTex] { combine texture * constant + previous 			constantColor (0,0,0,0.25) }
		SetTexture [__RenderTex] { combine texture * constant + previous 			constantColor (0,0,0,0.25) }
	}}
}");
            }
            return m_Material;
        }
    }
    
    /// <summary>
    /// Number of blur passes after downsampling; each pass swaps the two buffers, and zero sends
    /// the plain downsampled image to the destination.
    /// </summary>
    public int levels = 2;
    
	protected void Start()
	{
		// A disabled component gets no OnRenderImage calls from Unity, so hardware without shader
		// support skips the effect.
		if(!material.shader.isSupported)
			enabled= false;
	}
    
    public static void FourTapCone (RenderTexture source, Rect sourceRect, RenderTexture dest, Rect destRect)
	{	
  		RenderTexture.active = dest;
  		
  		// set where the post-process is supposed to fetch texture values
		source.SetGlobalShaderProperty ("__RenderTex");
		
		// Half a texel in UV units; for a 256-pixel-wide source x is 0.5/256, so the four taps sit
		// diagonally half a texel from each sampled point.
		float x= 0.5f/source.width;
		float y = 0.5f/source.height;
  
  		GL.PushMatrix ();
  		// LoadOrtho maps 0..1 onto the render target, so a destRect of (0,0,1,1) fills it.
  		GL.LoadOrtho ();  // Note: z value of vertices doesn't matter
  	
  		for (int i = 0; i < material.passCount; ++i) {
  			material.SetPass (i);
  			
  			GL.Begin (GL.QUADS);
  	
    		// Each corner vertex carries the matching source corner shifted by (-x,-y), (+x,-y),
    		// (+x,+y) and (-x,+y), one offset per texture unit.
    		GL.MultiTexCoord2 (0, sourceRect.xMin - x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMin + x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMin + x, sourceRect.yMin + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMin - x, sourceRect.yMin + y);
    		GL.Vertex3 (destRect.xMin, destRect.yMin, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMax - x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMax + x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMax + x, sourceRect.yMin + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMax - x, sourceRect.yMin + y);
    		GL.Vertex3 (destRect.xMax, destRect.yMin, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMax - x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMax + x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMax + x, sourceRect.yMax + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMax - x, sourceRect.yMax + y);
    		GL.Vertex3 (destRect.xMax, destRect.yMax, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMin - x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMin + x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMin + x, sourceRect.yMax + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMin - x, sourceRect.yMax + y);
    		GL.Vertex3 (destRect.xMin, destRect.yMax, 0.1f);
    
    		GL.End ();
  		}
  
  		GL.PopMatrix ();
	}

	private static void DownSample4x (RenderTexture source, Rect sourceRect, RenderTexture dest, Rect destRect)
	{
  		RenderTexture.active = dest;
  		
  		// set where the post-process is supposed to fetch texture values
		source.SetGlobalShaderProperty ("__RenderTex");
		
		// A full texel in UV units, twice the offset used by FourTapCone, so the four taps spread
		// further over the larger source being shrunk.
		float x = 1.0f / source.width;
		float y = 1.0f / source.height;
  
  		GL.PushMatrix ();
  		GL.LoadOrtho ();  // Note: z value of vertices doesn't matter
  	
  		for (int i = 0; i < material.passCount; ++i)
  		{
  			material.SetPass(i);
  			
  			GL.Begin (GL.QUADS);
  			
    		GL.MultiTexCoord2 (0, sourceRect.xMin - x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMin + x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMin + x, sourceRect.yMin + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMin - x, sourceRect.yMin + y);
    		GL.Vertex3 (destRect.xMin, destRect.yMin, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMax - x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMax + x, sourceRect.yMin - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMax + x, sourceRect.yMin + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMax - x, sourceRect.yMin + y);
    		GL.Vertex3 (destRect.xMax, destRect.yMin, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMax - x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMax + x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMax + x, sourceRect.yMax + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMax - x, sourceRect.yMax + y);
    		GL.Vertex3 (destRect.xMax, destRect.yMax, 0.1f);
  
    		GL.MultiTexCoord2 (0, sourceRect.xMin - x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (1, sourceRect.xMin + x, sourceRect.yMax - y);
    		GL.MultiTexCoord2 (2, sourceRect.xMin + x, sourceRect.yMax + y);
    		GL.MultiTexCoord2 (3, sourceRect.xMin - x, sourceRect.yMax + y);
    		GL.Vertex3 (destRect.xMin, destRect.yMax, 0.1f);
    		
    		GL.End ();
  		}
  
  		GL.PopMatrix ();
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination) 
	{
		// Both buffers are a quarter of the source in each axis with no depth buffer; integer
		// division truncates, so a 1023x767 source gives 255x191.
		RenderTexture buffer = RenderTexture.GetTemporary (source.width / 4, source.height / 4, 0);
		RenderTexture buffer2 = RenderTexture.GetTemporary (source.width / 4, source.height / 4, 0);

		DownSample4x (source, new Rect(0,0,1,1), buffer, new Rect(0,0,1,1));
		
		// Tracks which buffer holds the newest result; with levels at 2 the passes go buffer to
		// buffer2 and back, so buffer is blitted.
		bool resultInBuffer = true;
		for(int i = 0; i < levels; i++) 
		{
			if(resultInBuffer)
				FourTapCone (buffer, new Rect(0,0,1,1), buffer2, new Rect(0,0,1,1));
			else 
				FourTapCone (buffer2, new Rect(0,0,1,1), buffer, new Rect(0,0,1,1));
				
			resultInBuffer = !resultInBuffer;
		}
		if(resultInBuffer)
			ImageEffects.Blit (buffer, destination);
		else 
			ImageEffects.Blit (buffer2, destination);
		
		
		// Both temporaries are returned to Unity's pool only after the final blit has read from
		// them.
		RenderTexture.ReleaseTemporary (buffer);
		RenderTexture.ReleaseTemporary (buffer2);
	}
}
