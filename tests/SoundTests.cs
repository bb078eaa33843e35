// Sound: SoundManager with its AUXAudioSources, PlaySound, SoundTrackManager, SoundZoneRune,
// PlayerBlocksCar and the volume keys of IngameGUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Helpers of the sound and traffic tests: a level built in code, its SoundManager and a player standing still.
public abstract class SoundSceneWorld : World
{
	/// <summary>
	/// AudioListener.volume is global, and the volume-key and StopAllSounds tests change it, so
	/// each test starts from full volume.
	/// </summary>
	protected SoundSceneWorld() { AudioListener.volume = 1; }

	// Builds the level, then its scripts wake as on a level load.
	protected static void Scene(System.Action build)
	{
		// Loading the registered scene runs build during the load, so the components it adds wake
		// as they would in a loaded level.
		Host.RegisterScene(0, "test", build);
		Host.LoadLevel(0);
	}

	// In a scene build: a main camera and a SoundManager whose "Add Sound" item registered the three
	// ambiences and these sounds, each clip `length` long at volume 0.8.
	protected static SoundManager Sounds(float length, params string[] names)
	{
		Make("Camera", typeof(Camera)).tag = "MainCamera";
		GameObject go = new GameObject("Sound Manager");
		SoundManager sm = (SoundManager)go.AddComponent(typeof(SoundManager));
		// The three ambiences are added first, so every manager has the ambiences it mixes by
		// camera x, and a test's own names follow them.
		foreach (string n in new[] { "PalestinianCityAmbience", "DesertAmbience", "IsraeliCityAmbience" }.Concat(names))
		{
			Host.CallContextMenu(sm, "Add Sound");
			// "Add Sound" appends a component, so the last AUXAudioSource is the one just added;
			// its clip and 0.8 volume are what the tests later read from the playing AudioSource.
			AUXAudioSource a = (AUXAudioSource)sm.GetComponents(typeof(AUXAudioSource)).Last();
			a.soundName = n;
			a.clip = new AudioClip(n, length);
			a.volume = 0.8f;
		}
		return sm;
	}

	// A player that only stands where put (its own Start and Update need the whole mission).
	protected static GameObject Player(float x, float z = 0)
	{
		GameObject p = Make("Player", typeof(PersPlayer));
		p.transform.position = new Vector3(x, 0, z);
		Get<PersPlayer>(p).enabled = false;
		return p;
	}

	protected static AudioSource[] Sources(string clip)
	{
		// Sounds are matched by clip name, not object name, so a sound played with the default
		// clip is found under "beep".
		return Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Where(s => s.clip != null && s.clip.name == clip).ToArray();
	}

	/// <summary>
	/// SingleOrDefault gives null when no source plays the clip and throws when two do, so each Src
	/// call also checks that a sound is not doubled.
	/// </summary>
	protected static AudioSource Src(string clip) { return Sources(clip).SingleOrDefault(); }

}

public class SoundTests : SoundSceneWorld
{
	static SoundZoneRune Zone(string main, params AudioElementRune[] sounds)
	{
		SoundZoneRune zone = Get<SoundZoneRune>(Make("Zone", typeof(SoundZoneRune)));
		zone.mainSoundName = main;
		zone.sounds = sounds;
		return zone;
	}

	[Fact]
	public void Ambiences_MixedByCameraX()
	{
		Scene(() =>
		{
			SoundManager sm = Sounds(30f);
			sm.palestinianDesertLine = 100;
			sm.israeliDesertLine = 500;
		});
		// x, then Palestinian city, desert, Israeli city volumes (maximum 0.8 each)
		float[][] cases = { new[] { 40f, 0.8f, 0, 0 }, new[] { 100f, 0.4f, 0.4f, 0 }, new[] { 300f, 0, 0.8f, 0 }, new[] { 525f, 0, 0.2f, 0.6f } };
		foreach (float[] c in cases)
		{
			Camera.main.transform.position = new Vector3(c[0], 0, 0);
			// One step lets the manager see the moved camera before the volumes are read.
			Step();
			Assert.Equal(c[1], Src("PalestinianCityAmbience").volume, 3);
			Assert.Equal(c[2], Src("DesertAmbience").volume, 3);
			Assert.Equal(c[3], Src("IsraeliCityAmbience").volume, 3);
		}
		Assert.True(Src("DesertAmbience").isPlaying && Src("DesertAmbience").loop);
	}

	[Fact]
	public void PlaySound_OneShotRemovedAfterItsClip()
	{
		SoundManager sm = null;
		GameObject door = null;
		Scene(() =>
		{
			sm = Sounds(1f, "Bang", "Knock");
			// A sound without its own clip plays the manager's default clip.
			((AUXAudioSource)sm.GetComponents(typeof(AUXAudioSource)).Last()).clip = null;
			sm.defaultClip = new AudioClip("beep", 2f);
			door = new GameObject("Door");
		});
		Step();
		sm.PlaySound("Bang", door);
		sm.PlaySound("Knock", door);
		AudioSource bang = Src("Bang"), knock = Src("beep");
		Assert.Equal("Default sound", knock.name);
		Assert.True(bang.isPlaying);
		Assert.False(bang.loop);
		// The one-shot is parented to the object it was played for.
		Assert.Same(door.transform, bang.transform.parent);
		// The waits straddle each clip's end at 50 steps a second: 45 and 55 steps around the 1 s
		// Bang, then 105 in all around the 2 s beep.
		Step(45);
		Assert.True(bang);
		Step(10);
		Assert.False(bang);
		Assert.True(knock);
		Step(50);
		Assert.False(knock);
		// Removing the one-shots leaves the door they hung under.
		Assert.True(door);
	}

	[Fact]
	public void IngameGUI_PageUpPageDownSetListenerVolume()
	{
		Scene(() =>
		{
			Sounds(1f);
			Get<MissionManager>(Make("Mission", typeof(MissionManager))).enabled = false;
			Make("GUI", typeof(IngameGUI));
		});
		MissionManager.gameMode = GameMode.BACKGROUND;
		AudioListener.volume = 0.5f;
		// Each PageUp adds 0.2 to the starting 0.5, and the third is capped at 1; PageDown then
		// takes off 0.2.
		float[] after = { 0.7f, 0.9f, 1f };
		foreach (float v in after)
		{
			Host.PressKey(KeyCode.PageUp);
			Step();
			Assert.Equal(v, AudioListener.volume, 4);
		}
		Host.PressKey(KeyCode.PageDown);
		Step();
		Assert.Equal(0.8f, AudioListener.volume, 4);
		Assert.Empty(Errors());
	}

	[Fact]
	public void StopAllSounds_FadesOutAndRemovesEverySound()
	{
		SoundManager sm = null;
		Scene(() =>
		{
			sm = Sounds(10f, "Bang", "Dog");
			Player(0);
			// The zone plays Dog every 0.1 s, so new sounds keep starting while the fade runs.
			Zone("", new AudioElementRune { soundName = "Dog", probability = 1, minTime = 0.1f, maxTime = 0.1f });
		});
		Step(10);
		sm.PlaySound("Bang");
		sm.StartCoroutine("StopAllSounds", 2f);
		Step(50);
		// Halfway through the 2 s fade the listener is near half volume and the sounds still
		// exist.
		Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
		Assert.True(Src("Bang") && Src("Dog") && Src("DesertAmbience"));
		Step(55);
		// Every sound carries the "Sound" tag; after the fade all are gone, the listener is back
		// at 1 and the manager is disabled.
		Assert.Empty(GameObject.FindGameObjectsWithTag("Sound"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(sm.enabled);
		// With the manager disabled, the zone starts no new sounds.
		Step(600);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Sound"));
	}

	[Fact]
	public void SoundTrack_ChangesWithFadeOnMenuAndMissionLevels()
	{
		GameObject prefab = new GameObject("SoundTrackManager");
		// SoundTrackManager.get is expected to create its instance from this resource, so the
		// prefab must be registered before get is first used.
		Host.RegisterResource("Managers/SoundTrackManager", prefab);
		SoundTrackManager p = (SoundTrackManager)prefab.AddComponent(typeof(SoundTrackManager));
		p.introSound = new AudioClip("intro", 100);
		p.mainmenuSound = new AudioClip("menu", 100);
		Host.RegisterScene(1, "menu", () => { });
		Host.RegisterScene(2, "mission", () => { });
		SoundTrackManager.get.ChangeMode(SoundTrack.INTRO);
		AudioSource source = Get<AudioSource>(SoundTrackManager.get.gameObject);
		Assert.Equal("intro", source.clip.name);
		Assert.True(source.isPlaying);
		Host.LoadLevel(1);
		// Loading the menu level fades the intro to about half after 50 steps; once the fade ends,
		// the menu clip plays at full volume.
		Step(50);
		Assert.Equal("intro", source.clip.name);
		Assert.InRange(source.volume, 0.4f, 0.6f);
		Step(55);
		Assert.Equal("menu", source.clip.name);
		Assert.Equal(1f, source.volume);
		Assert.True(source.isPlaying);
		// Loading a mission level fades the track and then stops it, with the volume set back to
		// 1.
		Host.LoadLevel(2);
		Step(50);
		Assert.True(source.isPlaying);
		Step(55);
		Assert.False(source.isPlaying);
		Assert.Equal(1f, source.volume);
	}

	/// <summary>
	/// Volume is 0.8 scaled by 1 - distance/radius, down to 0: radius 20 at distance 10 gives 0.4
	/// and at 30 gives 0; radius 0 keeps the full 0.8.
	/// </summary>
	[Theory]
	[InlineData(20f, 10f, 0.4f)]
	[InlineData(20f, 30f, 0f)]
	[InlineData(0f, 30f, 0.8f)]
	public void PlaySoundComponent_VolumeFallsWithPlayerDistance(float radius, float distance, float volume)
	{
		Scene(() =>
		{
			Sounds(5f, "Fountain");
			Player(distance);
			PlaySound ps = Get<PlaySound>(Make("Fountain", typeof(PlaySound)));
			ps.soundName = "Fountain";
			ps.radius = radius;
		});
		Step(2);
		Assert.True(Src("Fountain").isPlaying);
		Assert.Equal(volume, Src("Fountain").volume, 4);
	}

	[Fact]
	public void SoundZoneRune_PlaysByProbabilityAndDistance()
	{
		GameObject player = null;
		SoundZoneRune zone = null;
		Scene(() =>
		{
			// Cat has no probability set, so every choice goes to Dog; the 300-step loop checks
			// that Cat never plays.
			Sounds(1f, "Dog", "Cat", "Wind");
			player = Player(15);
			zone = Zone("Wind",
				new AudioElementRune { soundName = "Dog", probability = 3, radius = 5, maxRadius = 25, minTime = 0.5f, maxTime = 0.5f },
				new AudioElementRune { soundName = "Cat" });
			zone.mainSoundVolume = 0.5f;
		});
		// Dog's volume falls from full at radius 5 to 0 at 25: at 15 it is 0.8 × (1 - (15 - 5)/(25
		// - 5)) = 0.4, and at 2, inside the radius, it is 0.8. Wind is expected at 0.2, then 0.4 =
		// 0.8 × 0.5.
		Step(30);
		Assert.Equal(0.4f, Src("Dog").volume, 4);
		Assert.Equal(0.2f, Src("Wind").volume, 4);
		player.transform.position = new Vector3(2, 0, 0);
		Step();
		Assert.Equal(0.8f, Src("Dog").volume, 4);
		Assert.Equal(0.4f, Src("Wind").volume, 4);
		HashSet<AudioSource> dogs = new HashSet<AudioSource>();
		for (int i = 0; i < 300; i++)
		{
			Step();
			Assert.Empty(Sources("Cat"));
			// Each play makes a new AudioSource, so the set counts the Dog plays; the range 3 to 5
			// allows slack in the timing.
			dogs.UnionWith(Sources("Dog"));
		}
		Assert.InRange(dogs.Count, 3, 5);
	}

	[Fact]
	public void SoundZoneRune_FillsDefaultsAndStopsOnAMissingSound()
	{
		SoundZoneRune zone = null;
		Scene(() =>
		{
			Sounds(1f);
			Player(0);
			zone = Zone("Wind",
				new AudioElementRune { soundName = "Ghost", probability = 1, minTime = 0.1f, maxTime = 0.1f },
				new AudioElementRune { soundName = "Ghost", probability = 3, radius = 3, minTime = 0.1f, maxTime = 0.1f });
		});
		Step(20);
		AudioElementRune a = zone.sounds[0], b = zone.sounds[1];
		// Probabilities 1 and 3 are scaled to sum to 1, giving 0.25 and 0.75. An unset radius
		// becomes 10 and an unset maxRadius becomes 20, while b's own radius of 3 is kept.
		Assert.Equal(new[] { 0.25f, 10f, 20f, 0.1f }, new[] { a.probability, a.radius, a.maxRadius, a.minTime });
		Assert.Equal(new[] { 0.75f, 3f, 20f }, new[] { b.probability, b.radius, b.maxRadius });
		Assert.True(Logged("The main sound Wind could not be found"));
		Assert.True(Logged("The sound Ghost could not be found. Termination SoundZone"));
		// A missing sound stops the zone through logged messages, not errors.
		Assert.Empty(Errors());
	}

	[Fact]
	public void PlayerBlocksCar_HonksWhileBlocked()
	{
		GameObject player = null;
		Scene(() =>
		{
			Sounds(1f, "Taxiannoyed", "Taxiangry", "Taxirage");
			Get<PlayerBlocksCar>(Make("Taxi", typeof(BoxCollider), typeof(PlayerBlocksCar))).carName = "Taxi";
			player = Player(10);
		});
		// At x 10 the player is outside the taxi's box, so it stays silent.
		Step(2);
		Assert.False(Src("Taxiannoyed").isPlaying);
		player.transform.position = Vector3.zero;
		Step();
		Assert.True(Src("Taxiannoyed").isPlaying);
		HashSet<string> heard = new HashSet<string>();
		// Over 750 steps in the box the honks escalate until both the angry and the rage sounds
		// have played.
		for (int i = 0; i < 750; i++)
		{
			Step();
			heard.UnionWith(new[] { "Taxiangry", "Taxirage" }.Where(n => Src(n).isPlaying));
		}
		Assert.Equal(2, heard.Count);
		player.transform.position = new Vector3(10, 0, 0);
		// After the player leaves, no honk plays for 600 steps.
		for (int i = 0; i < 600; i++)
		{
			Step();
			Assert.DoesNotContain(new[] { "Taxiannoyed", "Taxiangry", "Taxirage" }, n => Src(n).isPlaying);
		}
	}

	[Fact]
	public void PlayerBlocksCar_OnlyTheFirstBlockedCarHonks()
	{
		GameObject player = null;
		Scene(() =>
		{
			Sounds(1f, "Taxiannoyed", "Busannoyed");
			Get<PlayerBlocksCar>(Make("Taxi", typeof(BoxCollider), typeof(PlayerBlocksCar))).carName = "Taxi";
			GameObject bus = Make("Bus", typeof(BoxCollider), typeof(PlayerBlocksCar));
			bus.transform.position = new Vector3(0, 0, 1.6f);
			Get<PlayerBlocksCar>(bus).carName = "Bus";
			player = Player(0, -3);
		});
		Step(2);
		player.transform.position = Vector3.zero;
		Step();
		// Now in both boxes: the bus is blocked too but stays silent.
		player.transform.position = new Vector3(0, 0, 0.8f);
		Step();
		Assert.True(Src("Taxiannoyed").isPlaying);
		Assert.False(Src("Busannoyed").isPlaying);
		// At z 2 the taxi is no longer blocked, and 200 steps later neither car is honking.
		player.transform.position = new Vector3(0, 0, 2f);
		Step(200);
		Assert.False(Src("Taxiannoyed").isPlaying);
		Assert.False(Src("Busannoyed").isPlaying);
	}
}
