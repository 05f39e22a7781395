/*
 * Drives one fresh world through frames and host time to check the effect scripts: a spinner that
 * turns only while active, fades, a sliding bar, a line that follows the playing sound, and
 * Persian text read from a resources file.
 */
using System.IO;
using PersianSupportForSilverlight;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests
{
	/// <summary>
	/// The stub's CrossFadeAlpha sets the renderer to its end alpha at once, so the alphas checked
	/// below are only ever 0 or 1 and flip between one check and the next.
	/// </summary>
	static float Alpha(string name) { return Game.C<CanvasRenderer>(name).GetAlpha(); }

	[Fact]
	public void J25_EffectsFadeSpinSlideFollowSoundAndShowPersian() {
		Game.New();
		Transform spinner = Game.Obj("Spinner", null, typeof(RKRotate)).transform;
		Game.Frames(10);
		float turned = spinner.localEulerAngles.z;
		Assert.Equal(54f, turned, 0.01f);
		// While the spinner is inactive its angle must not change at all, which is why the check
		// after these frames is exact, with no tolerance.
		spinner.gameObject.SetActive(false);
		Game.Frames(10);
		Assert.Equal(turned, spinner.localEulerAngles.z);
		spinner.gameObject.SetActive(true);
		Game.Frames(10);
		Assert.Equal(2 * turned, spinner.localEulerAngles.z, 0.01f);

		Game.Obj("Fade Image", null, typeof(Image), typeof(RKFade));
		Game.Obj("Fade Text", null, typeof(Text), typeof(RKFade));
		GameObject fadeOut = Game.Obj("Fade Out", null, typeof(Image), typeof(RKFadeOut));
		Host.Run(0.68f);
		Assert.Equal(new[] { 0f, 0f, 1f }, new[] { Alpha("Fade Image"), Alpha("Fade Text"), Alpha("Fade Out") });
		Host.Run(0.06f);
		Assert.Equal(new[] { 1f, 1f, 0f }, new[] { Alpha("Fade Image"), Alpha("Fade Text"), Alpha("Fade Out") });
		Assert.True(fadeOut.activeSelf);
		Host.Run(1f);
		Assert.False(fadeOut.activeSelf);

		GameObject bar = Game.Obj("Bar", null, typeof(Image), typeof(RKAnimation));
		var slide = bar.GetComponent<RKAnimation>();
		slide.max = 3;
		slide.speed = 0.04f;
		slide.offset = 0.5f;
		bar.transform.position = new Vector3(1, 0, 0);
		Host.Frame();
		// Each pair is an alpha the bar reaches and its x at that moment: starting at 1 with
		// offset 0.5, the bar reads 1, 1.5, 2.5 and back to 1.5, and each wait gives up after 1
		// second.
		foreach (var (alpha, x) in new[] { (0f, 1f), (1f, 1.5f), (0f, 2.5f), (1f, 1.5f) }) {
			Host.RunUntil(() => Alpha("Bar") == alpha, 1f);
			Assert.Equal(x, bar.transform.position.x, 0.001f);
		}

		Transform line = Game.Obj("Line", null, typeof(LineVisualizer)).transform;
		line.localPosition = new Vector3(0, 2, 0);
		var source = Game.Obj("Speaker", null, typeof(AudioSource)).GetComponent<AudioSource>();
		source.clip = new WWW("file://" + Path.Combine(Game.TestData, "song.mp3")).GetAudioClip(false);
		Game.Frames(20);
		Assert.Equal(2f, line.localPosition.y);
		source.Play();
		Game.Frames(3);
		Assert.True(line.localPosition.y > 2.5f);
		source.Stop();
		Game.Frames(20);
		Assert.Equal(2f, line.localPosition.y);

		string raw = "سلام دنیا 2";
		Directory.CreateDirectory(Path.Combine(Game.Data, "res", "Text Files"));
		File.WriteAllText(Path.Combine(Game.Data, "res", "Text Files", "hello.txt"), raw);
		// Resources now point at the temporary folder, so the text file name "hello" is found
		// under "Text Files" there.
		Host.ResourcesFolder = Path.Combine(Game.Data, "res");
		GameObject persian = Game.Obj("Persian", null, typeof(Text), typeof(RKText));
		persian.GetComponent<RKText>().textFileName = "hello";
		Host.Frame();
		// The shown text with a U+200F mark put in front must equal what PersianMaker makes of the
		// raw line.
		Assert.Equal(new PersianMaker().ToPersian(raw), "\u200F" + persian.GetComponent<Text>().text);
	}
}
