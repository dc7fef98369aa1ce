/*
 * Register creates the shared assets and hands Host one builder method per scene, listed in
 * scene-number order. Each builder, when its scene loads, wires the game's components together
 * through small helpers. Obj and Ui make objects, Box adds colliders, and Button, Dress and Label
 * make menu buttons. Clip, Clips and Effect make placeholder sounds and prefabs. Static fields
 * carry state between steps: Panels is set only by MainMenu, which ShowPanel then reads, and
 * _bloodSpatter is set by FirstLevel before Limb reads it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds scenes 0 (main menu), 1 (first level) and 2 (level map) the way their scene files hold
/// them: each object with its components and references. Art and sound are blank placeholders.
/// Layers: 0 ground, 2 triggers, 8 player, 9 orb, 10 ragdoll.
/// </summary>
public static class Scenes {
	// Project assets, shared by every scene and made anew by Register.
	public static AudioMixer Mixer;
	/// <summary>
	/// All three come from Profile, so they start identical with five effects on. The
	/// post-processing object and every menu button hold the same instances.
	/// </summary>
	public static PostProcessingProfile ProfileIngame, ProfileMap, ProfileTitle;
	public static AudioClip TitleTheme, LevelTheme, MapTheme;
	/// <summary>
	/// Given to the secret room's SFSecret in Traps.
	/// </summary>
	public static Material SecretMaterial;

	// The main menu's panels: its animator shows one at a time, the host does it here.
	public static GameObject[] Panels;
	/// <summary>
	/// Set again each time the main menu is built, so after a reload they point at the new scene's
	/// objects.
	/// </summary>
	public static GameObject ProfilesPanel, DifficultyPanel, OptionsPanel, ControlsPanel, GamepadPanel;

	/// <summary>
	/// Set at the start of FirstLevel and read by Limb, so it must exist before Player builds the
	/// ragdoll.
	/// </summary>
	static GameObject _bloodSpatter;

	/// <summary>
	/// Calling it again replaces every shared asset. Objects built earlier keep the old ones.
	/// </summary>
	public static void Register () {
		Mixer = new AudioMixer( "Master", "Music", "Sound" );
		ProfileIngame = Profile();
		ProfileMap = Profile();
		ProfileTitle = Profile();
		TitleTheme = Clip( "TitleTheme" );
		LevelTheme = Clip( "LevelTheme" );
		MapTheme = Clip( "MapTheme" );
		SecretMaterial = new Material( Shader.Find( "Secret" ) );
		Host.AddScene( "MainMenu", MainMenu );
		Host.AddScene( "Level0", FirstLevel );
		Host.AddScene( "LevelSelection3DGamejoltDemo", LevelMap );
	}

	/// <summary>
	/// Activates the given panel and deactivates every other one. A panel missing from Panels
	/// leaves all of them hidden, and calling this before MainMenu has run meets a null Panels.
	/// </summary>
	public static void ShowPanel ( GameObject panel ) {
		foreach( GameObject p in Panels ) p.SetActive( p == panel );
	}

	/// <summary>
	/// The menu component is created before the panels because the button callbacks capture it.
	/// </summary>
	static void MainMenu () {
		SFControls controls = Obj( "Controls" ).AddComponent<SFControls>();
		Music( TitleTheme );
		SFPostProccess post = Obj( "PostProcessing" ).AddComponent<SFPostProccess>();
		post.ProfileIngame = ProfileIngame;
		post.ProfileMap = ProfileMap;
		post.ProfileTitle = ProfileTitle;
		SFMainMenu menu = Obj( "MainMenu" ).AddComponent<SFMainMenu>();
		menu.Controls = controls;
		menu.Anim = menu.gameObject.AddComponent<Animator>();
		menu.Mixer = Mixer;

		ProfilesPanel = Obj( "Profiles" );
		SFMenuButton[] slots = new SFMenuButton[3];
		for( int i = 0; i < 3; i++ ) {
			// A fresh copy per pass keeps each callback's own number. Capturing i instead would
			// give every slot the loop's final value, 3, so all three would call StartGame(4).
			int profile = i + 1;
			slots[i] = Button( ProfilesPanel.transform, "PROFILE " + profile, () => menu.StartGame( profile ) );
			SFProfileButton slot = slots[i].gameObject.AddComponent<SFProfileButton>();
			slot.ProfileNumber = profile;
			slot.NewGameText = Label( slots[i].transform, "NEW GAME" ).transform;
			GameObject details = Obj( "Details", slots[i].transform );
			// The details start hidden. Their two count labels start empty and the mode label
			// reads NORMAL.
			details.SetActive( false );
			slot.ProfileDetails = details.transform;
			slot.LevelsFinished = Label( details.transform, "" );
			slot.SecretsFound = Label( details.transform, "" );
			slot.Mode = Label( details.transform, "NORMAL" );
		}
		Menu( ProfilesPanel, slots );

		DifficultyPanel = Obj( "Difficulty" );
		// NORMAL is listed first and passes false, and HELL passes true.
		Menu( DifficultyPanel, Button( DifficultyPanel.transform, "NORMAL", () => menu.SetDifficultyStart( false ) ),
			Button( DifficultyPanel.transform, "HELL", () => menu.SetDifficultyStart( true ) ) );

		OptionsPanel = Obj( "Options" );
		Transform o = OptionsPanel.transform;
		// Created before its buttons so SaveAudioOptions can be added as a listener. Buttons is
		// filled in once all ten exist.
		SFMenu options = Menu( OptionsPanel );
		SFMenuButton left = Button( o, "LEFT" ), right = Button( o, "RIGHT" );
		left.Controls = right.Controls = true;
		SFMenuButton music = Button( o, "MUSIC" ), sound = Button( o, "SOUND" );
		// One chained assignment sets all four flags to true.
		music.Bar = music.Music = sound.Bar = sound.Sound = true;
		// Listeners run in the order added: the volume is adjusted, then the options are saved.
		music.Function.AddListener( music.AdjustMusic );
		music.Function.AddListener( options.SaveAudioOptions );
		sound.Function.AddListener( sound.AdjustSound );
		sound.Function.AddListener( options.SaveAudioOptions );
		SFMenuButton ao = Button( o, "AMBIENT OCCLUSION" ), bloom = Button( o, "BLOOM" ), grading = Button( o, "COLOR GRADING" );
		SFMenuButton abberation = Button( o, "ABERRATION" ), vignette = Button( o, "VIGNETTE" ), fullScreen = Button( o, "FULLSCREEN" );
		ao.AO = bloom.Bloom = grading.Grading = abberation.Abberation = vignette.Vignette = fullScreen.FullScreen = true;
		ao.Function.AddListener( ao.AdjustAO );
		bloom.Function.AddListener( bloom.AdjustBloom );
		grading.Function.AddListener( grading.AdjustGrading );
		abberation.Function.AddListener( abberation.AdjustAbberation );
		vignette.Function.AddListener( vignette.AdjustVignette );
		fullScreen.Function.AddListener( fullScreen.AdjustFullScreen );
		// The array's order is the order the buttons are listed in the menu.
		options.Buttons = new[] { left, right, music, sound, ao, bloom, grading, abberation, vignette, fullScreen };

		// The two rebind panels differ only in name and in the KeyboardControls flag.
		ControlsPanel = ControlsMenu( "Controls", true, controls, menu );
		GamepadPanel = ControlsMenu( "ControlsGamepad", false, controls, menu );
		// ShowPanel then leaves only the profile list active.
		Panels = new[] { ProfilesPanel, DifficultyPanel, OptionsPanel, ControlsPanel, GamepadPanel };
		ShowPanel( ProfilesPanel );
	}

	static GameObject ControlsMenu ( string name, bool keyboard, SFControls controls, SFMainMenu menu ) {
		GameObject panel = Obj( name );
		SFControlsMenu rebind = panel.AddComponent<SFControlsMenu>();
		rebind.Mixer = Mixer;
		rebind.KeyboardControls = keyboard;
		// Eleven names, in the order of SFControls' slots 0 to 10.
		rebind.ButtonNames = new[] { "LEFT", "RIGHT", "JUMP", "DOWN", "THROW", "LOOK UP", "LOOK DOWN", "LOOK LEFT", "LOOK RIGHT", "UP", "PAUSE" };
		// Dress is applied to a prefab object rather than a new UI object, with an empty label.
		rebind.ControlButtonPrefab = Dress( Host.Prefab( "ControlButton", true ), "" );
		rebind.ControlButtonPrefab.Controls = true;
		rebind.ButtonCanvas = (RectTransform)Ui( "Canvas", panel.transform ).transform;
		// Defaults are restored and saved before the rows are refreshed, so the refresh shows the
		// new bindings.
		rebind.DefaultButton = Button( panel.transform, "DEFAULT", controls.DefaultControls, rebind.RefreshControlButtons );
		rebind.DoneButton = Button( panel.transform, "DONE", menu.OptionsMenu );
		return panel;
	}

	/// <summary>
	/// The blood prefab is made first because Player's limbs take it.
	/// </summary>
	static void FirstLevel () {
		_bloodSpatter = Host.Prefab( "BloodSpatter" );
		_bloodSpatter.AddComponent<SFBloodProjector>();
		SFControls controls = Obj( "Controls" ).AddComponent<SFControls>();
		Music( LevelTheme );
		// Centred at x 20, y -0.5 and 60 by 1, the ground runs from x -10 to 50 with its top at y
		// 0.
		Solid( "Ground", 20, -0.5f, 60, 1 );
		Solid( "Ledge", 8, 1.3f, 2, 2.6f );
		// The ceiling spans y 1 to 2 over x 10.5 to 13.5. The 1.9-high standing box cannot pass
		// under it, but the 0.9-high crouch box can.
		Solid( "LowCeiling", 12, 1.5f, 3, 1 );
		SFPlayer player = Player( controls );

		GameObject view = Obj( "Camera", null, 0, 1 );
		// Overrides the position Obj gave. SFCamera keeps its own z, so the view stays 10 units in
		// front of the z 0 scene.
		view.transform.position = new Vector3( 0, 1, -10 );
		SFCamera cam = view.AddComponent<SFCamera>();
		cam.Target = player.transform;
		cam.FadeImage = Obj( "Fade", view.transform ).AddComponent<Image>();
		// Starts transparent. SFCamera.FadeOut then raises alpha by the frame time each frame, up
		// to 1.
		cam.FadeImage.color = new Color( 0, 0, 0, 0 );

		// On layer 9, at x 3 just ahead of the player's start.
		GameObject orbObj = Obj( "Orb", null, 3, 0.5f, 9 );
		SFOrb orb = orbObj.AddComponent<SFOrb>();
		orb.rig = orbObj.AddComponent<Rigidbody2D>();
		orb.coll = Box( orbObj, 0.4f, 0.4f, true );
		orb.HitEffect = Effect( "OrbHit" );
		orb.PickEffect = Effect( "OrbPick" );
		orb.ReturnEffect = Effect( "OrbReturn" );
		orb.Aud = orbObj.AddComponent<AudioSource>();
		orb.PickupSound = Clip( "OrbPickup" );
		orb.ReturnSound = Clip( "OrbReturn" );
		orb.ReturnCharge = Clip( "OrbCharge" );
		// Gives OrbHit0 and OrbHit1.
		orb.HitSound = Clips( "OrbHit", 2 );
		orb.CloudParts = Obj( "Clouds", orbObj.transform ).AddComponent<ParticleSystem>();
		orb.GlowParts = Obj( "Glow", orbObj.transform ).AddComponent<ParticleSystem>();

		// Layer 2 holds the triggers, as do the saw, spikes and exit below.
		GameObject coin = Obj( "SecretCoin", null, 5, 1, 2 );
		coin.AddComponent<SFSecretCoin>().CollectEffect = Effect( "CoinCollect" );
		Box( coin, 0.5f, 0.5f, true );

		SFHazard saw = Obj( "Saw", null, 20, 0.5f, 2 ).AddComponent<SFHazard>();
		saw.IsBlade = true;
		saw.HitEffect = Effect( "SawHit" );
		Box( saw.gameObject, 1, 1, true );
		SFHazard spikes = Obj( "Spikes", null, 24, 0.25f, 2 ).AddComponent<SFHazard>();
		spikes.StickParts = true;
		spikes.StickRig = spikes.gameObject.AddComponent<Rigidbody2D>();
		// A static body, so the spikes do not move under physics.
		spikes.StickRig.bodyType = RigidbodyType2D.Static;
		Box( spikes.gameObject, 2, 0.5f, true );

		GameObject exit = Obj( "Exit", null, 30, 1, 2 );
		exit.AddComponent<SFEndLevel>();
		Box( exit, 1, 2, true );

		Cutscene( controls );
		Traps();
		Ambience();
	}

	static SFPlayer Player ( SFControls controls ) {
		// Placed 2 above the ground: SFPlayer.Start moves it down onto it.
		GameObject g = Obj( "Player", null, 0, 2, 8 );
		SFPlayer p = g.AddComponent<SFPlayer>();
		p.Controls = controls;
		p.Rig = g.AddComponent<Rigidbody2D>();
		// The offset equal to half the height puts each box's bottom at the player's pivot:
		// standing spans y 0 to 1.9 and crouching 0 to 0.9. Only the standing box starts enabled.
		p.StandCollider = Box( g, 0.9f, 1.9f, false, 0.95f );
		p.CrouchCollider = Box( g, 0.9f, 0.9f, false, 0.45f );
		p.CrouchCollider.enabled = false;
		p.Aud = g.AddComponent<AudioSource>();
		p.VoiceAud = g.AddComponent<AudioSource>();
		p.BreathAud = g.AddComponent<AudioSource>();
		p.LandSound = Clips( "Land", 2 );
		p.VoiceHappy = Clips( "Happy", 2 );
		p.VoiceHappySecret = Clips( "HappySecret", 2 );
		p.VoiceJump = Clips( "Jump", 3 );
		p.VoiceCrouchJump = Clips( "CrouchJump", 2 );
		p.VoiceLand = Clips( "VoiceLand", 2 );
		p.GrabSound = Clip( "Grab" );
		// 1 is the bit for layer 0, so rays test the ground layer only.
		p.RayMask = 1;
		GameObject gfx = Obj( "Gfx", g.transform );
		p.GFX = gfx.transform;
		// SFPlayer and SFPlayerGfx share this Animator and the three audio sources.
		p.Anim = gfx.AddComponent<Animator>();
		SFPlayerGfx look = gfx.AddComponent<SFPlayerGfx>();
		look.Anim = p.Anim;
		look.Aud = p.Aud;
		look.VoiceAud = p.VoiceAud;
		look.BreathAud = p.BreathAud;
		look.StepDust1 = Obj( "Dust1", gfx.transform ).AddComponent<ParticleSystem>();
		look.StepDust2 = Obj( "Dust2", gfx.transform ).AddComponent<ParticleSystem>();
		look.StepSound = Clips( "Step", 3 );
		look.VoiceBreaths = Clips( "Breath", 2 );
		// Each eye starts on its centre point.
		p.Eye1Center = Obj( "Eye1Center", gfx.transform, 0.15f, 1.5f ).transform;
		p.Eye1 = Obj( "Eye1", gfx.transform, 0.15f, 1.5f ).transform;
		p.Eye2Center = Obj( "Eye2Center", gfx.transform, -0.1f, 1.5f ).transform;
		p.Eye2 = Obj( "Eye2", gfx.transform, -0.1f, 1.5f ).transform;
		p.EyeTarget = Obj( "EyeTarget", g.transform, 0, 1.5f ).transform;
		p.OrbDummy = Obj( "OrbDummy", gfx.transform, 0.5f, 1.2f ).transform;

		// A separate SFMainMenu instance from the title menu's, with RESUME and MAP buttons.
		GameObject pause = Host.Prefab( "PauseMenu" );
		SFMainMenu pauseMenu = pause.AddComponent<SFMainMenu>();
		pauseMenu.Anim = pause.AddComponent<Animator>();
		pauseMenu.Mixer = Mixer;
		Menu( pause, Button( pause.transform, "RESUME", pauseMenu.UnPause ), Button( pause.transform, "MAP", pauseMenu.MapScreen ) );
		p.PauseMenu = pause.transform;

		GameObject doll = Host.Prefab( "RobbieRagdoll" );
		SFRobbieRagdoll ragdoll = doll.AddComponent<SFRobbieRagdoll>();
		ragdoll.VoiceAud = doll.AddComponent<AudioSource>();
		ragdoll.VoiceDie = Clips( "Die", 2 );
		// Limbs go on layer 10. Only the torso and head are kept in variables, for the fields
		// below.
		SFRagdollPart torso = Limb( doll, "Torso", 0, 1 ), head = Limb( doll, "Head", 0, 1.7f );
		Limb( doll, "Arm", 0.4f, 1.1f );
		ragdoll.TorsoRig = torso.Rig;
		GameObject heldOrb = Obj( "Orb", doll.transform, 0.5f, 1.2f );
		heldOrb.SetActive( false );
		ragdoll.Orb = heldOrb.transform;
		// Only the torso and head are listed, and the arm is not.
		ragdoll.PreservedParts = new[] { torso.transform, head.transform };
		ragdoll.Outlines = new[] { Obj( "Outline", doll.transform ).transform };
		ragdoll.GhostMats = new[] { new Material( Shader.Find( "Ghost" ) ) };
		// Only the head's renderer is given.
		ragdoll.GhostParts = new[] { head.Rend };
		p.RobbieRagdoll = doll.transform;
		return p;
	}

	/// <summary>
	/// Each limb gets a 0.3 solid box, the shared blood prefab and a 1x1 decal texture.
	/// _bloodSpatter must already be set.
	/// </summary>
	static SFRagdollPart Limb ( GameObject doll, string name, float x, float y ) {
		GameObject g = Obj( name, doll.transform, x, y, 10 );
		SFRagdollPart part = g.AddComponent<SFRagdollPart>();
		part.Rig = g.AddComponent<Rigidbody2D>();
		Box( g, 0.3f, 0.3f );
		part.BloodSpatter = _bloodSpatter.transform;
		part.BloodDecalTex = new Texture2D( 1, 1 );
		part.Rend = g.AddComponent<Renderer>();
		part.Rend.material = new Material( Shader.Find( "Limb" ) );
		return part;
	}

	static void Cutscene ( SFControls controls ) {
		GameObject cut = Obj( "Cutscene", null, -5, 0 );
		Animator anim = cut.AddComponent<Animator>();
		// One Animator serves the cutscene, the mood script and the dialog.
		cut.AddComponent<SFRobbieCutscene>().Anim = anim;
		cut.AddComponent<SFRobbieMood>().RobbieAnim = anim;
		cut.AddComponent<SFSpiritMood>().SpiritAnim = Obj( "Spirit", cut.transform, 1, 1 ).AddComponent<Animator>();
		cut.AddComponent<SFGoToLevel>();
		SFPlaySound sounds = cut.AddComponent<SFPlaySound>();
		sounds.Auds = cut.AddComponent<AudioSource>();
		sounds.Auds2 = cut.AddComponent<AudioSource>();
		SFDialogSystem dialog = cut.AddComponent<SFDialogSystem>();
		dialog.Controls = controls;
		dialog.anim = anim;
		dialog.VoiceSources = new[] { cut.AddComponent<AudioSource>(), cut.AddComponent<AudioSource>() };
		// Three voice sets of four clips each, such as VoiceA0 to VoiceA3.
		dialog.DialogVoice0 = Clips( "VoiceA", 4 );
		dialog.DialogVoice1 = Clips( "VoiceB", 4 );
		dialog.DialogVoice2 = Clips( "VoiceC", 4 );
		// Read from the program's own directory. File.ReadAllText throws if the file is absent,
		// which stops the level from being built.
		dialog.DialogFile = new TextAsset( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "Dialogs.txt" ) ) );
		GameObject window = Host.Prefab( "DialogWindow" );
		dialog.PrefDialogWindow = window.AddComponent<SFDialogWindow>();
		dialog.PrefDialogWindow.DialogName = Label( window.transform, "" );
		dialog.PrefDialogWindow.DialogText = Label( window.transform, "" );
	}

	// Past the exit, out of the way of the player's start.
	static void Traps () {
		GameObject block = Obj( "FallingBlock", null, 40, 5 );
		SFFallingBlock falling = block.AddComponent<SFFallingBlock>();
		falling.Rig = block.AddComponent<Rigidbody2D>();
		// The block starts static and outside the simulation. The constraints limit it to vertical
		// motion, without rotation, once it is simulated.
		falling.Rig.bodyType = RigidbodyType2D.Static;
		falling.Rig.simulated = false;
		falling.Rig.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
		falling.BigColl = Box( block, 1, 1 );
		falling.Anim = block.AddComponent<Animator>();
		falling.Psys = Obj( "Dust", block.transform ).AddComponent<ParticleSystem>();
		// 1 << 8 is 256, the bit for the player's layer 8.
		falling.Mask = 1 << 8;
		falling.Aud = block.AddComponent<AudioSource>();
		falling.HitSound = Clips( "BlockHit", 2 );
		// At -0.5 with a 0.2 height, the trigger sits on the 1-high block's bottom edge.
		SFHazard crush = Obj( "Hazard", block.transform, 0, -0.5f, 2 ).AddComponent<SFHazard>();
		crush.FallingBlockRig = falling.Rig;
		crush.HitEffect = Effect( "Crush" );
		Box( crush.gameObject, 1, 0.2f, true );
		falling.Hazard = crush.transform;

		GameObject mace = Obj( "Mace", null, 60, 3 );
		SFPointMover mover = mace.AddComponent<SFPointMover>();
		// The three arrays run in parallel: index i pairs a point with its pause and speed.
		mover.MovePoints = new[] { new Vector2( 60, 6 ), new Vector2( 64, 6 ), new Vector2( 64, 3 ) };
		mover.PointPauses = new[] { 0.2f, 0.5f, 0.5f };
		mover.PointSpeeds = new[] { 3f, 4f, 2f };
		mover.Aud = mace.AddComponent<AudioSource>();
		mover.Aud2 = mace.AddComponent<AudioSource>();
		mover.Anim = mace.AddComponent<Animator>();
		mover.StopSound = Clip( "MaceStop" );

		GameObject axe = Obj( "Axe", null, 70, 6 );
		// Tilted 30 degrees about the view axis.
		axe.transform.eulerAngles = new Vector3( 0, 0, 30 );
		SFSwingAxe swing = axe.AddComponent<SFSwingAxe>();
		swing.Rig = axe.AddComponent<Rigidbody2D>();
		swing.Aud = axe.AddComponent<AudioSource>();

		GameObject sword = Obj( "WallSword", null, 75, 1 );
		SFWallSword stab = sword.AddComponent<SFWallSword>();
		stab.Anim = sword.AddComponent<Animator>();
		stab.Offset = 0.5f;
		SFPlayRandomSound swoosh = sword.AddComponent<SFPlayRandomSound>();
		swoosh.Aud = sword.AddComponent<AudioSource>();
		swoosh.Snd = Clips( "Swoosh", 2 );

		SFDestructible cracked = Obj( "CrackedWall", null, 80, 1 ).AddComponent<SFDestructible>();
		cracked.DestroyEffect = Effect( "Rubble" );
		Box( cracked.gameObject, 1, 2 );
		SFDestructible[] secrets = new SFDestructible[3];
		for( int i = 0; i < 3; i++ ) {
			// At x 82, 83 and 84 and one wide, the three walls touch.
			secrets[i] = Obj( "SecretWall" + i, null, 82 + i, 1 ).AddComponent<SFDestructible>();
			secrets[i].Secret = true;
			secrets[i].DestroyEffect = Effect( "Rubble" );
			Box( secrets[i].gameObject, 1, 2 );
		}
		// Neighbours are linked both ways, and the middle wall lists both ends.
		secrets[0].AdjascentSecrets = new[] { secrets[1] };
		secrets[1].AdjascentSecrets = new[] { secrets[0], secrets[2] };
		secrets[2].AdjascentSecrets = new[] { secrets[1] };

		GameObject room = Obj( "SecretRoom", null, 86, 1, 2 );
		SFSecret secret = room.AddComponent<SFSecret>();
		secret.SecretMat = SecretMaterial;
		secret.SecretJingle = Clip( "SecretJingle" );
		secret.Aud = room.AddComponent<AudioSource>();
		Box( room, 2, 2, true );

		GameObject swirlObj = Obj( "Swirl", null, 90, 1, 2 );
		SFSwirl swirl = swirlObj.AddComponent<SFSwirl>();
		swirl.Door = Obj( "Door", swirlObj.transform, 1, 0 ).AddComponent<Animator>();
		swirl.Psystems = new[] { Obj( "Swirls", swirlObj.transform ).AddComponent<ParticleSystem>() };
		swirl.ligh = swirlObj.AddComponent<Light>();
		GameObject blow = Host.Prefab( "Blow" );
		// The light on the blow prefab is handed to SFFadeLight.
		SFFadeLight flash = blow.AddComponent<SFFadeLight>();
		flash.ligh = blow.AddComponent<Light>();
		swirl.BlowEffect = blow.transform;
		Box( swirlObj, 1, 2, true );
	}

	static void Ambience () {
		GameObject grass = Obj( "Grass", null, -3, 0, 2 );
		SFFoliage foliage = grass.AddComponent<SFFoliage>();
		foliage.Damping = 1;
		foliage.MFilter = grass.AddComponent<MeshFilter>();
		foliage.MFilter.mesh = new Mesh();
		// The four corners span x -0.5 to 0.5 and y 0 to 1, the same area as the 1x1 trigger
		// raised by 0.5.
		foliage.MFilter.mesh.vertices = new[] { new Vector3( -0.5f, 0 ), new Vector3( 0.5f, 1 ), new Vector3( 0.5f, 0 ), new Vector3( -0.5f, 1 ) };
		Box( grass, 1, 1, true, 0.5f );

		GameObject torch = Obj( "Torch", null, -2, 2 );
		SFLightNoise noise = torch.AddComponent<SFLightNoise>();
		noise.ligh = torch.AddComponent<Light>();
		noise.Amount = 0.5f;
		noise.Speed = 2;
		GameObject lamp = Obj( "WallLamp", null, 10, 2 );
		lamp.AddComponent<SFWallLamp>().Anim = lamp.AddComponent<Animator>();

		GameObject drip = Obj( "Drip", null, 15, 3 );
		SFRandomSound random = drip.AddComponent<SFRandomSound>();
		random.Aud = drip.AddComponent<AudioSource>();
		random.RandomizePitch = random.RandomizeVolume = random.RandomizeTime = true;
		// Each range is a (min, max) pair.
		random.PitchRange = new Vector2( 0.8f, 1.2f );
		random.VolumeRange = new Vector2( 0.5f, 1 );
		random.TimeRange = new Vector2( 0, 2 );
		random.RandomSounds = Clips( "Drip", 3 );
	}

	static void LevelMap () {
		SFControls controls = Obj( "Controls" ).AddComponent<SFControls>();
		Music( MapTheme );
		GameObject rig = Obj( "CameraRig" );
		rig.transform.position = new Vector3( 0, 0, -10 );
		SFLevelSelection map = rig.AddComponent<SFLevelSelection>();
		map.FocusObject = Obj( "Focus" ).transform;
		map.Anim = rig.AddComponent<Animator>();
		map.Aud = rig.AddComponent<AudioSource>();
		map.EnterSound = Clip( "MapEnter" );
		map.ExitSound = Clip( "MapExit" );
		// 0.5 apart, within the icons' 0.75 reach of each other.
		for( int i = 0; i < 4; i++ ) {
			// Icons stand at x 0, 0.5, 1 and 1.5.
			GameObject g = Obj( "Level" + i, null, i*0.5f, 0 );
			SFLevelIcon icon = g.AddComponent<SFLevelIcon>();
			icon.Anim = g.AddComponent<Animator>();
			icon.Controls = controls;
			icon.Aud = g.AddComponent<AudioSource>();
			icon.SelectSound = Clip( "IconSelect" );
			// Names run Level0 to Level3 and Level0Hard to Level3Hard. Of these, only Level0 is
			// registered by Register.
			icon.LevelName = "Level" + i;
			icon.HardLevelName = "Level" + i + "Hard";
			icon.LevelNumber = i;
			Box( g, 0.3f, 0.3f );
		}
	}

	/// <summary>
	/// Every scene builds its own music object with its track.
	/// </summary>
	static void Music ( AudioClip track ) {
		GameObject g = Obj( "Music" );
		SFMusicSystem music = g.AddComponent<SFMusicSystem>();
		music.Aud = g.AddComponent<AudioSource>();
		music.LevelMusic = track;
	}

	/// <summary>
	/// The params order becomes the menu's button order.
	/// </summary>
	static SFMenu Menu ( GameObject panel, params SFMenuButton[] buttons ) {
		SFMenu menu = panel.AddComponent<SFMenu>();
		menu.Mixer = Mixer;
		menu.Buttons = buttons;
		return menu;
	}

	/// <summary>
	/// Adds calls as listeners in the order given.
	/// </summary>
	static SFMenuButton Button ( Transform parent, string label, params UnityAction[] calls ) {
		return Dress( Ui( label, parent ), label, calls );
	}

	/// <summary>
	/// Works on any GameObject. It adds a second, empty text, a frame and a bar image, and move and
	/// select clips.
	/// </summary>
	static SFMenuButton Dress ( GameObject g, string label, params UnityAction[] calls ) {
		SFMenuButton b = g.AddComponent<SFMenuButton>();
		b.Anim = g.AddComponent<Animator>();
		b.Mixer = Mixer;
		b.ProfileIngame = ProfileIngame;
		b.ProfileMap = ProfileMap;
		b.ProfileTitle = ProfileTitle;
		b.Text1 = Label( g.transform, label );
		b.Text2 = Label( g.transform, "" );
		b.GFX = Ui( "Frame", g.transform ).AddComponent<Image>();
		b.BAR = Ui( "Bar", g.transform ).AddComponent<Image>();
		b.MoveSound = Clip( "Move" );
		b.SelectSound = Clip( "Select" );
		foreach( UnityAction call in calls ) b.Function.AddListener( call );
		return b;
	}

	static Text Label ( Transform parent, string text ) {
		Text label = Ui( "Text", parent ).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Ui ( string name, Transform parent ) {
		// Made with a RectTransform so it can sit under UI parents.
		GameObject g = new GameObject( name, typeof( RectTransform ) );
		g.transform.SetParent( parent, false );
		return g;
	}

	/// <summary>
	/// With no parent, the local position set below is the world position. The layer defaults to 0,
	/// the ground layer.
	/// </summary>
	static GameObject Obj ( string name, Transform parent = null, float x = 0, float y = 0, int layer = 0 ) {
		GameObject g = new GameObject( name );
		g.layer = layer;
		g.transform.SetParent( parent, false );
		g.transform.localPosition = new Vector3( x, y, 0 );
		return g;
	}

	static void Solid ( string name, float x, float y, float width, float height ) {
		Box( Obj( name, null, x, y ), width, height );
	}

	/// <summary>
	/// Only the vertical offset can be set, and x stays 0.
	/// </summary>
	static BoxCollider2D Box ( GameObject g, float width, float height, bool trigger = false, float y = 0 ) {
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2( width, height );
		box.offset = new Vector2( 0, y );
		box.isTrigger = trigger;
		return box;
	}

	static Transform Effect ( string name ) {
		return Host.Prefab( name ).transform;
	}

	static AudioClip Clip ( string name ) {
		// A mono clip one sample long at 44100 Hz, not streamed.
		return AudioClip.Create( name, 1, 1, 44100, false );
	}

	static AudioClip[] Clips ( string name, int count ) {
		// Clips("Step", 3) gives Step0, Step1 and Step2.
		return Enumerable.Range( 0, count ).Select( i => Clip( name + i ) ).ToArray();
	}

	static PostProcessingProfile Profile () {
		PostProcessingProfile p = new PostProcessingProfile();
		// One chained assignment turns on all five effects.
		p.ambientOcclusion.enabled = p.bloom.enabled = p.colorGrading.enabled = p.chromaticAberration.enabled = p.vignette.enabled = true;
		return p;
	}
}
