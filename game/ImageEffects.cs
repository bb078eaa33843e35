using UnityEngine;

/// <summary>
/// Helpers shared by the image effects.
/// </summary>
public static class ImageEffects {

	private static Material m_BlitMaterial;
	static Material blitMaterial {
		get {
			// Created once on first use; copies the texture unchanged.
			if (m_BlitMaterial == null) {
				m_BlitMaterial = new Material(
					@"Shader ""BlitCopy"" {
	SubShader { Pass {
		ZTest Always Cull Off ZWrite Off
		SetTexture [__RenderTex] { combine texture }
	}}
}");
			}
			return m_BlitMaterial;
		}
	}

	/// <summary>
	/// Draws source into dest as one full-screen quad.
	/// </summary>
	public static void Blit (RenderTexture source, RenderTexture dest)
	{
		RenderTexture.active = dest;
		source.SetGlobalShaderProperty ("__RenderTex");

		GL.PushMatrix ();
		GL.LoadOrtho ();

		for (int i = 0; i < blitMaterial.passCount; ++i) {
			blitMaterial.SetPass (i);

			GL.Begin (GL.QUADS);
			GL.MultiTexCoord2 (0, 0, 0);
			GL.Vertex3 (0, 0, 0.1f);
			GL.MultiTexCoord2 (0, 1, 0);
			GL.Vertex3 (1, 0, 0.1f);
			GL.MultiTexCoord2 (0, 1, 1);
			GL.Vertex3 (1, 1, 0.1f);
			GL.MultiTexCoord2 (0, 0, 1);
			GL.Vertex3 (0, 1, 0.1f);
			GL.End ();
		}

		GL.PopMatrix ();
	}
}
