using UnityEngine;

/// <summary>
/// Default value is BODY.
/// </summary>
public enum TextureTag {
	BODY,
	HIGH_HEAD,
	LOW_HEAD
}
