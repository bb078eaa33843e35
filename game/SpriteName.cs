/*
 * Gives every character, vehicle and ragdoll entry a fixed integer, grouped in blocks that mostly
 * start on multiples of ten, with unused numbers left between the blocks.
 */
using UnityEngine;

public enum SpriteName {
	
	/// <summary>
	/// At -1, none lies below every other value and never collides with a real entry.
	/// </summary>
	none = -1,
	
	malePlayer = 0,
	femalePlayer = 1,
	playerStandIn = 2,
	
	/// <summary>
	/// Value 3 closes the first block; the next entry starts at 10.
	/// </summary>
	theInvisibleMan = 3,
	
	// SOLDIERS / CIVILIANS
	
	soldier = 10,
	rifleSoldier = 11,
	highPolySoldier = 12,
	
	icomander = 13,
	palestinianPoliceMan = 14,
	
	
	/// <summary>
	/// The block from 20 to 23 holds four variants of one base entry.
	/// </summary>
	fatMan = 20,
	fatManAltJacket = 21,
	fatManBlueJacket = 22,
	fatManBeard = 23,
	
//	averageMan (vertical)
	averageMan = 30,
	/// <summary>
	/// This block runs on without a gap from 30 through 47, crossing into the 40s.
	/// </summary>
	averageManVertical = 31,
	
	//	the_technoJew
	technoJew = 32,
	
	//	old_man		
	oldMan = 33,
	
	//	young_palestinian_man_1	
	youngPalestinianMan1 = 34,
	
	//	young_palestinian_man_2	
	youngPalestinianMan2 = 35,
	
	//	young_israeli_man_1	
	youngIsraeliMan1 = 36,
	
	//	young_israeli_man_2	
	youngIsraeliMan2 = 37,
	
	
	
	// Men
	israeliMan1 = 38,
	israeliMan2 = 39,
	
	
	youngsterOrange = 40,
	youngsterGreen = 41,
	
	palBoy1 = 42,
	palBoy2 = 43,
		
	isrGirl1 = 44,
	isrGirl2 = 45,	
	palGirl1 = 46,
	palGirl2 = 47,
	
	//	woman_blue
	womanBlue = 50,
		
	//	woman_green	
	womanGreen = 51,
	
	//	old_woman		
	oldWoman = 52,
		   
	// the pregnant lady
	preagnantLady = 53,
	
	//	girl
	girl = 60,
	/// <summary>
	/// girl2 is 61, and the block continues from 62 through 67.
	/// </summary>
	girl2 = 61,
	
	//	young_israeli_woman_1	
	youngIsraeliWoman1 = 62,
	
	//	young_israeli_woman_2	
	youngIsraeliWoman2 = 63,
	
	//	israeli_woman_1	
	israeliWoman1 = 64,
	
	//	israeli_woman_2	
	israeliWoman2 = 65,
	
	//	young_palestinian_woman_1	
	youngPalestinianWoman1 = 66,
	
	//	young_palestinian_woman_2
	youngPalestinianWoman2 = 67,
	
	// Public service
	mufti = 70,
	muftiHat = 71,
	hasidim = 72,
	cityOfficial = 73,
	
	// Leaders
	amir = 80,
	sharif = 81,
	omar = 82,
	
	//ENEMIES
	terrorist = 83,
	/// <summary>
	/// The enemy entries continue the 80s numbering at 83 rather than starting a new block.
	/// </summary>
	suicideBomber = 84,
	checkPointTerrorist = 85,
	
	//VEHICLES
	vanGreen = 90,
	armyJeep = 91,
	palestinianTaxi = 92,
	
//	the_israeli_taxi	
	israeliTaxi = 93,
	
	ambulance = 94,
	redMercedes = 95,
	blackMercedes = 96,
	israeliAmbylance = 97,
	
	
	// NPCs
	khaled = 100,
	/// <summary>
	/// The named entries run contiguously from 100 to 111.
	/// </summary>
	nabil = 101,
	roi = 102,
	omri = 103,
	mordechai = 104,
	leah = 105,
	baz = 106,
	shakil = 107,
	muhammed = 108,
	yaphet = 109,
	benyamin = 110,
	yair = 111,
	
	
	// Sigil related
	editor = 120,
	fakeContact = 121,
	jeanPierre=122,
	hushna=123,
	affanAlAssar=124,
	
	
//	ragdolls	
	ragdoll_averageMan = 150,
	/// <summary>
	/// Ragdoll entries start at 150 and run without gaps to 160.
	/// </summary>
	ragdoll_editor = 151,
	ragdoll_girl = 152,
	ragdoll_girlPonnytale = 153,
	ragdoll_iComander = 154,
	ragdoll_omri = 155,
	ragdoll_technoJew = 156,
	ragdoll_youngIsraeliMan1 = 157,
	ragdoll_youngIsraeliMan2 = 158,
	
	ragdoll_seriousGuy = 159,
	ragdoll_yaphet = 160,
	
	/// <summary>
	/// At 200, brick is the highest value, set apart from every other block.
	/// </summary>
	brick = 200
}
