/*
 * Covers the settings menu (scene 0) and the level grid (scene 1). It checks the stored defaults
 * and how each toggle writes its pref, flips its pair of UI objects and updates sound or quality.
 * It also checks that the game scene follows those prefs and that the grid opens unlocked levels
 * and moves the marker. Start, back, the ad-gated unlock and link opening are covered as well. The
 * helpers read grid entries by 1-based level number.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Level n is grid child n-1; its marker lies three children deep inside the entry.
	/// </summary>
	static GameObject Marker(int level) => Scenes.selection.levels.transform.GetChild(level - 1).GetChild(0).GetChild(0).GetChild(0).gameObject;
	/// <summary>
	/// A level counts as open when its grid button is interactable.
	/// </summary>
	static bool Open(int level) => Scenes.selection.levels.transform.GetChild(level - 1).GetComponent<Button>().interactable;

	[Fact]
	public void Fresh_start_stores_the_defaults_and_the_toggles_show_the_stored_prefs()
	{
		Scenes.FreshStart(0);
		GameSettings s = Scenes.settings;
		// Fresh defaults: sounds 0, music 0, tilt 1, transmission 1 (automatic), shadows 0,
		// quality level 3.
		Assert.Equal((0, 0, 1f, 1, 0, 3), (PlayerPrefs.GetInt("sounds"), PlayerPrefs.GetInt("music"), PlayerPrefs.GetFloat("tiltsens"), PlayerPrefs.GetInt("transmission"), PlayerPrefs.GetInt("shadows"), QualitySettings.GetQualityLevel()));
		// A sounds pref of 0 shows soundActive and mutes the effects source.
		Assert.True(s.soundActive.activeSelf && s.musicActive.activeSelf && s.Automatic.activeSelf && s.ShadowOff.activeSelf && Scenes.sound.effects.mute);
		Assert.Equal(1f, s.tiltslider.value);

		// Flipping every pref and reloading the menu checks that the toggles are rebuilt from
		// stored values, not from defaults.
		PlayerPrefs.SetInt("sounds", 1);
		PlayerPrefs.SetInt("music", 1);
		PlayerPrefs.SetInt("shadows", 1);
		PlayerPrefs.SetInt("transmission", 2);
		PlayerPrefs.SetFloat("tiltsens", 0.5f);
		Scenes.Load(0);
		s = Scenes.settings;
		Assert.True(s.soundInActive.activeSelf && !s.soundActive.activeSelf && s.musicInActive.activeSelf && s.ShadowOn.activeSelf && s.Manual.activeSelf);
		Assert.False(Scenes.sound.effects.mute || Scenes.sound.music.mute);
		// Shadows 1 selects quality level 4, against 3 when off.
		Assert.Equal((0.5f, 4), (s.tiltslider.value, QualitySettings.GetQualityLevel()));
	}

	[Fact]
	public void Each_toggle_flips_its_pref_its_pair_and_the_sound_or_quality()
	{
		Scenes.FreshStart(0);
		GameSettings s = Scenes.settings;
		s.soundNext();
		Assert.True(PlayerPrefs.GetInt("sounds") == 1 && s.soundInActive.activeSelf && !s.soundActive.activeSelf && !Scenes.sound.effects.mute);
		s.soundNext();
		Assert.True(PlayerPrefs.GetInt("sounds") == 0 && s.soundActive.activeSelf && Scenes.sound.effects.mute);
		s.MusicNext();
		Assert.True(PlayerPrefs.GetInt("music") == 1 && s.musicInActive.activeSelf && !Scenes.sound.music.mute);
		s.ShadowNext();
		Assert.True(PlayerPrefs.GetInt("shadows") == 1 && s.ShadowOn.activeSelf && QualitySettings.GetQualityLevel() == 4);
		s.ShadowNext();
		Assert.True(PlayerPrefs.GetInt("shadows") == 0 && s.ShadowOff.activeSelf && QualitySettings.GetQualityLevel() == 3);
		// TiltSensitivity reads the slider, so the value is set first and then saved.
		s.tiltslider.value = 0.4f;
		s.TiltSensitivity();
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("tiltsens"));
		// Transmission alternates between 1 and 2, showing Manual or Automatic.
		s.TransmissionControl();
		Assert.True(PlayerPrefs.GetInt("transmission") == 2 && s.Manual.activeSelf && !s.Automatic.activeSelf);
		s.TransmissionControl();
		Assert.True(PlayerPrefs.GetInt("transmission") == 1 && s.Automatic.activeSelf);
	}

	[Fact]
	public void The_game_scene_obeys_the_settings()
	{
		Scenes.FreshStart(0);
		PlayerPrefs.SetInt("levelno", 1);
		Scenes.Load(2);
		// Automatic shows the handbrake and hides the gear panel; both sources start muted with
		// the default prefs.
		Assert.True(Scenes.control.HandBreak.activeSelf && !Scenes.control.gearDrive.transform.parent.gameObject.activeSelf);
		Assert.True(Scenes.sound.effects.mute && Scenes.sound.music.mute);

		Scenes.Load(0);
		// Only music is unmuted here, so effects stay muted in the game scene while music plays.
		Scenes.settings.MusicNext();
		Scenes.settings.TransmissionControl();
		Scenes.Load(2);
		Assert.True(!Scenes.control.HandBreak.activeSelf && Scenes.control.gearDrive.transform.parent.gameObject.activeSelf);
		Assert.True(Scenes.sound.effects.mute && !Scenes.sound.music.mute);
	}

	[Fact]
	public void Grid_opens_unlocked_levels_and_moves_the_marker()
	{
		Scenes.FreshStart(0);
		// Only level 3 gets an unlock key; level 1 is open anyway and level 2 stays locked.
		PlayerPrefs.SetInt("unlocklevelno3", 1);
		Scenes.Load(1);
		Assert.True(Open(1) && !Open(2) && Open(3));
		// With no choice made, levelno defaults to 1 and the marker sits on level 1.
		Assert.True(PlayerPrefs.GetInt("levelno") == 1 && Marker(1).activeSelf);
		Scenes.selection.LevelSelect(3);
		Assert.True(PlayerPrefs.GetInt("levelno") == 3 && Marker(3).activeSelf && !Marker(1).activeSelf);

		GameObject ok = Play.Button();
		Scenes.selection.LockClicked();
		Assert.True(Scenes.selection.lockDialog.activeSelf);
		Scenes.selection.LockDialogeOkBtn(ok);
		Assert.False(Scenes.selection.lockDialog.activeSelf);
		Scenes.selection.ButtonReleased(ok);
		Assert.Equal(1f, ok.transform.localScale.x);
	}

	[Fact]
	public void Start_loads_the_level_and_back_the_menu()
	{
		Scenes.FreshStart(1);
		GameObject loading = Scenes.selection.loading;
		// Start shows the loading object and opens scene 2 on the default level 1, which is level
		// child 0.
		Scenes.selection.Start(Play.Button());
		Scenes.Frames(0.05f);
		Assert.True(loading.activeSelf);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
		Assert.True(Scenes.levelManager.transform.GetChild(0).gameObject.activeSelf);

		Scenes.Load(1);
		Scenes.selection.BackClicked(Play.Button());
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void Watching_a_video_unlocks_the_level_only_when_an_ad_is_ready()
	{
		Scenes.FreshStart(1);
		// With no ad ready, a warning shows for about two seconds and the level stays locked.
		Advertisement.ready = false;
		Scenes.selection.WatchVideoToUnlock(5);
		Assert.True(Scenes.selection.videoWarningText.activeSelf);
		Scenes.Frames(2.1f);
		Assert.False(Scenes.selection.videoWarningText.activeSelf);
		Assert.False(Open(5));

		Advertisement.ready = true;
		// With an ad ready, level 5 is unlocked, selected and opened within 0.2 s.
		Scenes.selection.WatchVideoToUnlock(5);
		Scenes.Frames(0.2f);
		Assert.True(PlayerPrefs.GetInt("unlocklevelno5") == 1 && PlayerPrefs.GetInt("levelno") == 5 && Open(5));
	}

	[Fact]
	public void Other_url_opens_from_the_grid_and_the_game()
	{
		Scenes.FreshStart(1);
		Scenes.selection.OpenOtherUrl("https://example.com/grid");
		// Application.openedUrl holds the last link opened, so both the grid and the game route
		// links the same way.
		Assert.Equal("https://example.com/grid", Application.openedUrl);
		Play.Level();
		Scenes.control.OpenOtherUrl("https://example.com/game");
		Assert.Equal("https://example.com/game", Application.openedUrl);
	}
}
