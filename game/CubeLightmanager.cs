/*
 * Drives scene-wide lighting from five serialized presets chosen by the lighting field. Apply
 * writes the chosen preset's cubemaps, ground colour, fog, skybox and flare into global shader
 * state and RenderSettings, sets the eye cubemap, then retextures lightmapped materials.
 * LateUpdate calls Apply only when lighting or hdr differs from the previous frame, while both
 * gizmo callbacks call it on every editor redraw. Awake publishes the component through the static
 * get property, so the most recently awakened instance wins.
 */
using UnityEngine;
using System;
using System.Collections;

public class CubeLightManager : MonoBehaviour
{
	private static CubeLightManager instance;
 	public Color groundColor;
 	public Cubemap eyeHighlight;

	public bool hdr;
	private bool lastHdr;

    [Serializable]
    public class LightSettings
    {
    	public Cubemap diffuseHDRCubemap;
    	public Cubemap skinHDRCubemap;
    	public Cubemap specularHDRCubemap;
    	
    	public Cubemap diffuseCubemap;
    	public Cubemap skinCubemap;
    	public Cubemap specularCubemap;
    	
		public Color fogColor;
    	public Material skybox;
    	public Cubemap reflection;


		public float hdrExposure;

    	public Texture2D lightMap0;
    	public Texture2D lightMap1;
    	public Texture2D lightMap2;

		public Vector3 flareDirection;
		public Color flareColor;
		public float flareStrength;

		public Vector2 shadowsDirection;
		public Color shadowColor;
		

		/// <summary>
		/// The hdr flag picks the HDR variant of each cubemap, while each block is guarded by its
		/// non-HDR field being set.
		/// </summary>
		public void Apply(CubeLightManager target, bool hdr)
		{		
			// set camera matrix (only inside a render or gizmo callback, where Camera.current is set)
			if (Camera.current) {
				// Zeroing column 3 drops the camera position, so only its rotation turns
				// view-space directions into world space for the cube lookups.
				Matrix4x4 cameraMatrix = Camera.current.cameraToWorldMatrix;
				cameraMatrix.SetColumn(3, new Vector4(0,0,0,1));
		        Shader.SetGlobalMatrix("_ViewToWorld", cameraMatrix);
			}
	        
	        // apply cube map switching for each shader material
	        if (specularCubemap) {
		        // CubeReflect generates reflection vectors as texture coordinates, while the
		        // diffuse and skin cubes below use CubeNormal to look up by surface normal.
		        Shader.SetGlobalTexture("_Cube", hdr ? specularHDRCubemap : specularCubemap);
		        Shader.SetGlobalTexGenMode("_Cube", TexGenMode.CubeReflect);
		        Shader.SetGlobalTextureMatrixName("_Cube", "_ViewToWorld");
	        } else Debug.LogError("Specular cubemap not found in lightmanager");
	       
	        if (diffuseCubemap) {
	        	// The centre pixel of this cube's +Y face, for example (32,32) on a 64-wide cube,
	        	// becomes _GroundColor, replacing the value set just before this call.
	        	Cubemap cube = hdr ? diffuseHDRCubemap : diffuseCubemap;
		        Shader.SetGlobalTexture("_DiffuseCube", cube);
		        Shader.SetGlobalTexGenMode("_DiffuseCube", TexGenMode.CubeNormal);
		        Shader.SetGlobalTextureMatrixName("_DiffuseCube", "_ViewToWorld");
		        
		        // sample the ground color from the cubemap
		        if (cube) Shader.SetGlobalColor("_GroundColor",
			       	cube.GetPixel(CubemapFace.PositiveY, cube.width / 2, cube.height / 2));
	        }
	        else Debug.LogError("Diffuse cubemap not found in lightmanager");
	        if (skinCubemap) {
		        Shader.SetGlobalTexture("_SkinCube", hdr ? skinHDRCubemap : skinCubemap);
		        Shader.SetGlobalTexGenMode("_SkinCube", TexGenMode.CubeNormal);
		        Shader.SetGlobalTextureMatrixName("_SkinCube", "_ViewToWorld");
	        }

		    // set the fog color      
			RenderSettings.fogColor = hdr ? fogColor * .5f : fogColor;

			// set the skybox
			if (skybox) RenderSettings.skybox = skybox;
			else Debug.Log("missing skybox");

			if (target.flare) {
	             target.flare.transform.rotation = Quaternion.LookRotation(flareDirection);
	             target.flare.color = flareColor;
	             target.flare.brightness = flareStrength;
	        }
			
		}
	}
	

    /// <summary>
    /// Order must match the preset arrays in GetLightSetting and hdrExposure; lightingCount is not
    /// a preset but the count 5, used as the SetLightmaps loop bound.
    /// </summary>
    public enum Lighting
    {
    	debug,
    	sunshine,
    	cloudy,
    	dawn,
    	night,
    	lightingCount
    }
    
	public static CubeLightManager get
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}
	

    public LensFlare flare;

    public LightSettings debug;
    public LightSettings sunshine;
    public LightSettings cloudy;
    public LightSettings dawn;
    public LightSettings night;

    public Lighting lighting;

    /// <summary>
    /// -1 matches no declared Lighting value, so the first LateUpdate applies the preset.
    /// </summary>
    private int lastApplied = -1;
 
	void LateUpdate()
	{
		// pump in lighting shift
		if (lastApplied != (int)lighting || hdr != lastHdr) Apply(hdr);
		
		// track "before" values each frame to determine change
		lastApplied = (int)lighting;
		lastHdr = hdr;		

	}

    /// <summary>
    /// Indexes an array built in enum order; lightingCount or any other value outside 0 to 4 throws
    /// IndexOutOfRangeException.
    /// </summary>
    LightSettings GetLightSetting(int lightingIdx)
    {
    	LightSettings[] presets = {debug, sunshine, cloudy, dawn, night};
    	return presets[lightingIdx];
    }


 	public void Apply(bool hdr)
	{
		// The preset's Apply overwrites this when the diffuse cubemap for the mode is set, so
		// groundColor shows only without one.
		Shader.SetGlobalColor("_GroundColor", groundColor);
	
		// get selected preview preset
		GetLightSetting((int)lighting).Apply(this, hdr);

		Shader.SetGlobalTexture("_EyeCube", eyeHighlight);
		Shader.SetGlobalTexGenMode("_EyeCube", TexGenMode.CubeReflect);
		
		// Kept in step so a following LateUpdate sees no hdr change and does not reapply.
		lastHdr = hdr;
		
		SetLightmaps();

	}
	
	/// <summary>
	/// Reads the active preset's exposure by the same enum-order lookup as GetLightSetting.
	/// </summary>
	public float hdrExposure()
	{
		LightSettings[] presets = {debug, sunshine, cloudy, dawn, night};
    	return presets[(int)lighting].hdrExposure;
	}
	

	public Transform rootLightmapObject;
	
	private void SetLightmaps()
	{
		// get character meshes
		if (!rootLightmapObject) {
			Debug.LogError("root lightmap object must be set to the root transform of objects that need the lightmap material", this);
			return;
		}

		// translation table between original and lighting configs
		LightSettings current = GetLightSetting((int)lighting);
		Hashtable table = new Hashtable();
		// Starts at 1, so debug's lightmaps are never keys; each later preset's three lightmaps
		// map to the current preset's, and a texture shared by two presets keeps the mapping
		// written last.
		for (int i = 1; i < (int)Lighting.lightingCount; i++)
		{
			LightSettings setting = GetLightSetting(i);
			table[setting.lightMap0] = current.lightMap0;
			table[setting.lightMap1] = current.lightMap1;
			table[setting.lightMap2] = current.lightMap2;
		}
		
		// Only MeshRenderer children are visited, and their shared materials are edited directly,
		// so the change reaches every renderer using those materials.
		Component[] meshes = rootLightmapObject.GetComponentsInChildren(typeof(MeshRenderer));
		foreach (Renderer mesh in meshes)
		{
			foreach (Material material in mesh.sharedMaterials)
			{
				Texture old = material.mainTexture;
				if (old) {
					// A texture missing from the table yields null, leaving that material
					// untouched.
					Texture replacement = (Texture)table[old];
					if (replacement) material.mainTexture = replacement;
				}
			}
		}
		
	}


	
	
	/// <summary>
	/// Runs on Scene view redraws, where Camera.current is set, so preset edits show in the editor
	/// without waiting for LateUpdate.
	/// </summary>
	void OnDrawGizmos()
	{
		Apply(hdr);
	}


	void OnDrawGizmosSelected() 
	{
		Apply(hdr);

    }

}
