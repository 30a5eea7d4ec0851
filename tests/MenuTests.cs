/*
 * Tests the account screen (nick change, vouchers, audio toggles, offline mode), the leaderboard
 * and the help pages by pressing and typing into scene objects, then reading their texts and
 * disabled states. Most tests open a freshly created account through OpenAccount, so nick clashes
 * and vouchers already redeemed by other tests can't leak in. The expected popup texts and loader
 * messages differ from the server's error strings, so these tests pin down how the client words
 * each server answer.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Screens;

public class MenuTests
{
    static string Text(string name) { return GameObject.Find(name)?.GetComponent<SpriteText>().Text; }
    /// <summary>
    /// Unlike Text, this has no ?. and throws when the named object is missing.
    /// </summary>
    static bool Disabled(string name) { return GameObject.Find(name).GetComponent<UIControl>().Disabled; }

    static GameServer.Account OpenAccount()
    {
        GameServer.Account account = Server.LogIn(Server.NewName());
        Go(STATES.AccountManagement);
        return account;
    }

    [Fact]
    public void NewNameIsSavedAndEmptyNameCantBe()
    {
        GameServer.Account account = OpenAccount();
        // Saving is off while the field still holds the current nick, and also when it is empty.
        Assert.True(Disabled("ButtonSaveUserName"));
        Scenes.Type("TextFieldUserName", "");
        Assert.True(Disabled("ButtonSaveUserName"));
        string nick = "nick" + Server.NewName();
        Scenes.Type("TextFieldUserName", nick);
        Assert.False(Disabled("ButtonSaveUserName"));
        Scenes.Press("ButtonSaveUserName");
        Host.Frame();
        Assert.Equal(nick, account.Nick);
        Assert.Equal(nick, MainSupport.playerNick);
        // Once saved, the field matches the nick again, so the button turns off.
        Assert.True(Disabled("ButtonSaveUserName"));
    }

    /// <summary>
    /// "ab" is under the server's 3-character minimum, and the 17-letter name is over its
    /// 16-character maximum. "Ada" is the nick of the seeded account "ada". "unsent" is sent while
    /// the server can't be reached.
    /// </summary>
    [Theory]
    [InlineData("ab", "Name too short")]
    [InlineData("abcdefghijklmnopq", "Name too long")]
    [InlineData("Ada", "Name already in use")]
    [InlineData("unsent", "Failed")]
    public void RefusedNameShowsWhyAndGoesBack(string nick, string message)
    {
        OpenAccount();
        string before = Text("TextFieldUserName");
        Scenes.Type("TextFieldUserName", nick);
        Action save = () => { Scenes.Press("ButtonSaveUserName"); Host.Frame(); };
        if (message == "Failed") Server.Unreachable(save); else save();
        Assert.Equal(message, Text("LoaderText"));
        // After a refusal the field goes back to the nick it showed before typing.
        Assert.Equal(before, Text("TextFieldUserName"));
        Host.Run(3.5f);
        Assert.Null(Text("LoaderText"));
    }

    [Fact]
    public void OfflineModeTurnsNameFieldOff()
    {
        Scenes.Start();
        SinglePlayerGame.offlineGame = true;
        try
        {
            Go(STATES.AccountManagement);
            Assert.True(Disabled("TextFieldUserName"));
            Assert.True(Disabled("ButtonSaveUserName"));
            Assert.Equal("Unavailable(offline)", Text("TextFieldUserName"));
        }
        finally
        {
            // The flag is static, so it is reset even when an assert fails, to keep offline mode
            // out of later tests.
            SinglePlayerGame.offlineGame = false;
        }
    }

    /// <summary>
    /// "giants" works because the server trims and upper-cases codes. Only the long WELCOME text
    /// uses the large popup. Redeeming GIANTS twice hits the per-account redeemed list.
    /// </summary>
    [Theory]
    [InlineData("giants", 1, "*thank you*", "PopupSmall")]
    [InlineData("WELCOME", 1, "*thank you*", "PopupLarge")]
    [InlineData("NOPE", 1, "*invalid voucher*", "PopupSmall")]
    [InlineData("GIANTS", 2, "*already redeemed*", "PopupSmall")]
    public void VoucherAnswerShowsInPopup(string code, int times, string title, string popup)
    {
        OpenAccount();
        for (int i = 0; i < times; i++)
        {
            Scenes.Press("PopupOK");
            Scenes.Type("TextFieldVoucher", code);
            Scenes.Press("ButtonRedeemVoucher");
            Host.Frame();
        }
        Assert.Equal(title, Text("PopupTitle"));
        Assert.NotNull(GameObject.Find(popup));
        // After any answer the field is emptied, which turns the redeem button off again.
        Assert.Equal("", Text("TextFieldVoucher"));
        Assert.True(Disabled("ButtonRedeemVoucher"));
    }

    [Theory]
    [InlineData("SoundToggle", "SOUND")]
    [InlineData("MusicToggle", "MUSIC")]
    public void AudioTogglesFlipAndAreKept(string button, string label)
    {
        OpenAccount();
        Assert.Equal(label + " ON", Text(button));
        Scenes.Press(button);
        Assert.Equal(label + " OFF", Text(button));
        Go(STATES.AccountManagement);
        // Reopening the screen still shows OFF, and the AudioManager check below confirms the
        // setting was kept beyond the label.
        Assert.Equal(label + " OFF", Text(button));
        Assert.False(label == "SOUND" ? AudioManager.Instance.IsSoundEnabled() : AudioManager.Instance.IsMusicEnabled());
    }

    [Fact]
    public void LeaderboardListsAllButCallerWhoseRatingEndsSubtitle()
    {
        // 1499.7 becomes "Your rating: 1499" in the subtitle, so the client truncates the rating
        // instead of rounding it.
        Server.LogIn(Server.NewName()).Rating = 1499.7;
        Go(STATES.Leaderboard);
        Host.Frame();
        int rows = Host.Active().Count(g => g.GetComponent<LeaderboardListItem>() != null);
        // The server sends up to ten ranked rows plus the caller's row at the end. Only the ranked
        // rows are listed, so the count is min(10, accounts).
        Assert.Equal(Math.Min(10, Server.Instance.Accounts.Count), rows);
        Assert.Equal("Your rating: 1499", Text("LabelSubTitle"));
        // Ada's seeded 1720 is the top rating, and Find returns the first PlayerPoints object.
        Assert.Equal("1720 Points", Text("PlayerPoints"));
        Assert.Null(Text("LoaderText"));
    }

    [Fact]
    public void LeaderboardFailureAndCancel()
    {
        Scenes.Start();
        Server.Unreachable(() =>
        {
            Go(STATES.Leaderboard);
            Host.Frame();
            Assert.Equal("Failed", Text("LoaderText"));
        });
        // With the server back, pressing cancel before any frame runs returns to the main menu
        // instead of showing the leaderboard.
        Go(STATES.Leaderboard);
        Scenes.Press("LoaderCancel");
        Host.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HelpPagesMoveAndStopAtEnds()
    {
        Scenes.Start();
        Go(STATES.HelpMenu);
        // Eleven topics are listed, and no page is open yet, so there is no Next button.
        Assert.Equal(11, Host.Active().Count(g => g.GetComponent<DeckListItem>() != null));
        Assert.Null(GameObject.Find("ButtonNext"));
        Scenes.Press("* GAME GOAL *");
        Assert.Equal("1/11", Text("PageNumber"));
        Assert.True(Disabled("ButtonPrev"));
        Scenes.Press("ButtonNext");
        Assert.Equal("2/11", Text("PageNumber"));
        Assert.Equal("* DECKS *", Text("PopupTitle"));
        Assert.False(Disabled("ButtonPrev"));
        Scenes.Press("ButtonPrev");
        Assert.Equal("1/11", Text("PageNumber"));
        Scenes.Press("PopupOK");
        Assert.Null(GameObject.Find("ButtonNext"));
        // The last topic opens on page 11 of 11, where Next is off, just as Prev is off on page 1.
        Scenes.Press("* ACTION CARDS *");
        Assert.Equal("11/11", Text("PageNumber"));
        Assert.True(Disabled("ButtonNext"));
    }
}
