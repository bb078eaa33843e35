using UnityEngine;

/// <summary>
/// IF and IF_NOT presumably test a condition; ALWAYS fires unconditionally.
/// </summary>
public enum AREA_TRIGGER_CONDITION {
	ALWAYS,
	IF,
	IF_NOT
}

public enum AREA_TRIGGER_TYPE {
	ENTER,
	EXIT
}
