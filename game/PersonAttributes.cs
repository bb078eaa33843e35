/*
 * Flag values are powers of two, so they combine: MALE | ADULT is 5.
 */
using UnityEngine;
using System;

[System.Flags]
public enum PersonAttributes {
	NONE = 0,
	MALE = 1,
	FEMALE = 2,
	ADULT = 4,
	CHILD = 8,
	ISRAELI = 16,
	PALESTINIAN = 32,
	IMAM = 64,
	RABBI = 128,
	SOLDIER = 256
}
