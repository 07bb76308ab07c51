/*
 * Declares three store enums: item categories with explicit values 0 through 37, level-up kinds
 * and lock kinds. The numbers are written out explicitly, so the values stay the same even if the
 * members are reordered.
 */
using UnityEngine;

/// <summary>
/// The members are grouped by prefix: makeup, dressup, graffiti (including twelve numbered colour
/// slots) and stage. Shop, rehearse, sound, no-ads and all are single entries.
/// </summary>
public enum ItemType
{
	eNull = 0,
	eShop = 1,
	eMakeupBrow = 2,
	eMakeupEyeline = 3,
	eMakeupEyeshadow = 4,
	eMakeupEyelash = 5,
	eMakeupBlusher = 6,
	eMakeupMouth = 7,
	eMakeupPupil = 8,
    eMakeupHair = 9,
	eDressupBody = 10,
	eDressupD = 11,
	eDressupPants = 12,
	eDressupShoes = 13,
	eDressupW = 14,
	eGraffitiC = 15,
	eGraffiti = 16,
	eGraffitiColor1 = 17,
	eGraffitiColor2 = 18,
	eGraffitiColor3 = 19,
	eGraffitiColor4 = 20,
	eGraffitiColor5 = 21,
	eGraffitiColor6 = 22,
	eGraffitiColor7 = 23,
	eGraffitiColor8 = 24,
	eGraffitiColor9 = 25,
	eGraffitiColor10 = 26,
	eGraffitiColor11 = 27,
	eGraffitiColor12 = 28,
	eGraffitiPattern = 29,
	eGraffitiAerosol = 30,
	eRehearse = 31,
	eStageBack = 32,
	eStageSide = 33,
	eStageLight = 34,
	eMatchPlayerSound = 35,
	eNoADs = 36,
	eAll = 37,
}

public enum LevelupType
{
	eNone = 0,
	eStyle = 1,
	eFitness = 2,
	eBeauty = 3,
}

/// <summary>
/// Distinguishes no lock, a lock released by video and a lock released by in-app purchase.
/// </summary>
public enum LockType
{
	eNone = 0,
	eVideoLock = 1,
	eIAPLock = 2,
}
