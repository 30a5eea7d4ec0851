/*
 * Drives the screen state machine and checks which scene ends up loaded. The tests change state or
 * fire an event, then run one Host frame, after which Application.loadedLevelName shows the new
 * scene. Every test first calls Scenes.Start, and scene names are compared with the enum names, so
 * each state maps to the scene of the same name.
 */
using System;
using UnityEngine;
using Xunit;
using static Screens;

public static class Screens
{
    /// <summary>
    /// Switches to the given state and runs one frame so its scene is loaded before the caller
    /// asserts.
    /// </summary>
    public static void Go(STATES state)
    {
        StateMachine.ChangeState(state);
        Host.Frame();
    }
}

public class ScreenTests
{
    [Fact]
    public void StartShowsSplashThenLoginScreen()
    {
        // Start loads the splash scene at once; three seconds of host time move on to the login
        // screen.
        Scenes.Start();
        Assert.Equal("Splash", Application.loadedLevelName);
        Host.Run(3);
        Assert.Equal("LoginScreen", Application.loadedLevelName);
    }

    /// <summary>
    /// Back returns to the main menu from the listed screens but leaves LoginScreen and MainMenu
    /// where they are; Default and OnlineAIGame from deck selection start the main game, Default
    /// from loading goes to the main menu, and unhandled events keep the current screen.
    /// </summary>
    [Theory]
    [InlineData(STATES.OptionsScreen, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.HelpMenu, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.Leaderboard, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.AccountManagement, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.ShopScreen, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.DeckManagement, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.SinglePlayerLobby, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.DeckSelection, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.MainGame, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.DeckSelection, SM_EVENTS.Default, STATES.MainGame)]
    [InlineData(STATES.DeckSelection, SM_EVENTS.OnlineAIGame, STATES.MainGame)]
    [InlineData(STATES.LoadingScreen, SM_EVENTS.Default, STATES.MainMenu)]
    [InlineData(STATES.LoginScreen, SM_EVENTS.Back, STATES.LoginScreen)]
    [InlineData(STATES.MainMenu, SM_EVENTS.Back, STATES.MainMenu)]
    [InlineData(STATES.HelpMenu, SM_EVENTS.Default, STATES.HelpMenu)]
    [InlineData(STATES.MainGame, SM_EVENTS.OnlineAIGame, STATES.MainGame)]
    public void EventMovesToItsScreen(STATES from, SM_EVENTS e, STATES to)
    {
        Scenes.Start();
        Go(from);
        StateMachine.Trigger(e);
        Host.Frame();
        Assert.Equal(to.ToString(), Application.loadedLevelName);
    }

    [Fact]
    public void SinglePlayerLobbyStartsGameUntilMainMenu()
    {
        // Default from the single-player lobby leads to deck selection and sets
        // SinglePlayerGame.gameStarted; returning to the main menu clears it.
        Scenes.Start();
        Go(STATES.SinglePlayerLobby);
        StateMachine.Trigger(SM_EVENTS.Default);
        Host.Frame();
        Assert.Equal("DeckSelection", Application.loadedLevelName);
        Assert.True(SinglePlayerGame.gameStarted);
        Go(STATES.MainMenu);
        Assert.False(SinglePlayerGame.gameStarted);
    }

    [Fact]
    public void CreateStateOfNullThrows()
    {
        // Assert.Throws requires exactly Exception when CreateState is given STATES.Null.
        Assert.Throws<Exception>(() => States.CreateState(STATES.Null));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void LoginFormUsesSavedCredentialsOnlyWhenRemembered(int remember)
    {
        // Saved credentials fill the login form only when LoginRememberMe is 1, otherwise both
        // fields read empty; pressing the toggle flips remember-me either way.
        Scenes.Start();
        PlayerPrefs.SetInt("LoginRememberMe", remember);
        PlayerPrefs.SetString("LoginAccountName", "ann");
        PlayerPrefs.SetString("LoginPassword", "secret");
        Go(STATES.LoginScreen);
        LoginMenu menu = (LoginMenu)UnityEngine.Object.FindObjectOfType(typeof(LoginMenu));
        Assert.Equal(remember == 1 ? "ann" : "", menu.AccountName());
        Assert.Equal(remember == 1 ? "secret" : "", menu.Password());
        Assert.Equal(remember == 1, menu.RememberMe());
        Scenes.Press("ToggleRememberMe");
        Assert.Equal(remember == 0, menu.RememberMe());
    }
}
