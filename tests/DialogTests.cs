/*
 * Shows dialog entries in level 1 and checks the typed text against Host time. The Show helper can
 * overwrite an entry before sending ShowDialog, which the third test uses to type its own tags
 * under a comma-decimal culture.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The cutscene's dialog, typed from src/Dialogs.txt with its pause, speed and voice tags.
/// </summary>
public class DialogTests : GameTest {
	SFDialogSystem _dialog;

	Text Show ( int id, string entry = null ) {
		Load( 1 );
		_dialog = Find<SFDialogSystem>();
		if( entry != null ) _dialog.Dialogs[id] = entry;
		_dialog.SendMessage( "ShowDialog", id );
		Host.Frame();
		return Find<SFDialogWindow>().DialogText;
	}

	[Fact]
	public void DialogIsTypedAfterAPauseSkippedOnConfirmAndClosedOnTheNext () {
		Text text = Show( 1 );
		Assert.Equal( "ROBBIE", Find<SFDialogWindow>().DialogName.text );
		// Speed 0 holds the cutscene animator while the window is open; closing it restores 1 and
		// stops the voice.
		Assert.Equal( 0, _dialog.anim.speed );
		Host.Run( 0.4f );
		Assert.Equal( "", text.text );
		Host.Run( 0.35f );
		Assert.InRange( text.text.Length, 4, 6 );
		Tap( KeyCode.Space );
		Host.Run( 0.1f );
		// TrimEnd allows trailing whitespace in the completed line.
		Assert.Equal( "Where... where am I?", text.text.TrimEnd() );
		Assert.Same( _dialog.DialogVoice2[3], _dialog.VoiceSources[1].clip );
		Assert.True( _dialog.VoiceSources[1].isPlaying );
		Tap( KeyCode.Space );
		Assert.Null( Find<SFDialogWindow>() );
		Assert.Equal( 1, _dialog.anim.speed );
		Assert.False( _dialog.VoiceSources[1].isPlaying );
	}

	[Fact]
	public void PauseTagHoldsTheTextAndTypingGoesOnAtFortyASecond () {
		Text text = Show( 0 );
		Assert.Same( _dialog.DialogVoice0[0], _dialog.VoiceSources[0].clip );
		Host.Run( 0.75f );
		Assert.Equal( "Wake up.", text.text );
		Host.Run( 0.9f );
		Assert.Equal( "Wake up.", text.text );
		// The text holds through the pause tag and then types again; the 15 to 19 range allows for
		// where in this 0.25 s step the pause ended.
		Host.Run( 0.25f );
		Assert.StartsWith( "Wake up. You", text.text );
		Assert.InRange( text.text.Length, 15, 19 );
		Assert.DoesNotContain( "<|", text.text );
	}

	[Fact]
	public void FractionalPauseReadsTheSameWithACommaDecimalCultureAndATagMayEndTheText () {
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// CurrentCulture is changed for the whole run here, so the finally restores it even when
		// an assertion throws.
		CultureInfo.CurrentCulture = comma;
		try {
			// The trailing p1 tag ends the entry and must neither show nor stop the text before
			// it.
			Text text = Show( 3, "SPIRIT|Go.<|p0.5|> Now.<|p1|>" );
			Host.Run( 0.7f );
			Assert.Equal( "Go.", text.text );
			Host.Run( 0.7f );
			Assert.Equal( "Go. Now.", text.text );
		} finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void VoiceTagBelowAThousandPlaysOnTheFirstSourceFromItsRow () {
		Show( 2 );
		Assert.Same( _dialog.DialogVoice1[2], _dialog.VoiceSources[0].clip );
	}
}
