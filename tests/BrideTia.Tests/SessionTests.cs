/*
 * Covers login, the saved remember-me fields, logout confirmation from each screen, password
 * change and the help tours, all driven through App. Trans is a command path that the local Do
 * splits on '|'; it opens row 0 of the fourth transcription folder, and routes and tours build on
 * it. Restart starts the app again on the same phone data folder, so only what the app saved there
 * survives it.
 */
using System.Text.RegularExpressions;

public class SessionTests
{
    const string Trans = "tab 1|tap lbl_item_TranscFold#3|tap AppPtHisName#0";

    static string Do(App app, string path) => app.Do(path.Split('|'));

    [Fact]
    public void LoginNamesOnlyTheMissingFieldRefusesOfflineAndLogsInFromTheMenu()
    {
        using var app = new App();
        var s = app.Do("type txtUserName ajones", "type txtPassword Jones@2024", "tap btnLogin");
        Assert.Contains("* Client.", s);
        Assert.DoesNotContain("* User.", s);
        Assert.DoesNotContain("* Password.", s);
        // Offline, the login gets the Internet dialog, matched as the app words it; back online,
        // the menu's login item logs in.
        s = app.Do("button Ok", "type txtClient HMG", "offline", "tap btnLogin");
        Assert.Contains("dialog \"Internet\": Device han no internet connection", s);
        s = app.Do("button Ok", "online", "menu login");
        Assert.Contains("(BrideTia.AppoTFolderSettTab)", s);
        // The session holds the user's dictation size limit as the string "10", the 10 MB limit
        // the upload test runs into.
        Assert.Equal("10", app.Session("DictationFileSize"));
    }

    [Fact]
    public void RememberMeKeepsAndClearsTheFieldsForTheNextStart()
    {
        using var app = new App();
        // Both remember-me switches are turned on before logging in, so the fields are saved for
        // the next start.
        app.Do("check swLastLogin", "check swPassword");
        app.Login();
        app.Restart();
        var s = app.Do("screen");
        Assert.Contains("txtUserName \"ajones\"", s);
        Assert.Contains("txtPassword \"Jones@2024\"", s);
        Assert.Contains("txtClient \"HMG\"", s);
        Assert.Contains("swLastLogin \"Save user name and client\" [on]", s);
        Assert.Contains("swPassword \"Save password\" [on]", s);
        // Turning both switches off and logging in again clears what was saved, so the next start
        // shows empty fields.
        app.Do("check swLastLogin", "check swPassword", "tap btnLogin");
        app.Restart();
        s = app.Do("screen");
        Assert.Contains("txtUserName \"\"", s);
        Assert.Contains("txtPassword \"\"", s);
        Assert.Contains("swLastLogin \"Save user name and client\" [off]", s);
    }

    [Fact]
    public void LogoutFromEveryScreenAsksWhileConfirmIsOnAndNotAfterDoNotAskAgain()
    {
        using var app = new App();
        app.Login();
        app.Do("tab 2", "check chkConfirmLogout");
        // Each route reaches a logout item from a different screen: the settings and folder tabs,
        // a folder, the search screen, and a transcription through its tab, bar and bottom menu.
        var routes = new[] { "tab 2|nav navigation_logout", "tab 1|nav navigation_logout", "tab 1|tap lbl_item_TranscFold#3|nav action_logout",
            "tab 1|nav action_search|nav menu_logout", Trans + "|tab 0|nav back", Trans + "|nav bar_Logout", Trans + "|tab 2|nav bot_menu_items_transinfo_comm_logout" };
        foreach (var r in routes)
        {
            // The first route runs in the session already open; each later one needs a new login,
            // since the previous route logged out.
            if (r != routes[0]) app.Login();
            var s = Do(app, r);
            Assert.Contains("dialog \"Are you sure you want to logout ?\": items: [ ] Do not ask me this again buttons: No, Yes", s);
            s = app.Do("button Yes");
            Assert.Contains("(BrideTia.MainActivity)", s);
            Assert.Equal(0, app.Session("ClientStaffID"));
        }
        app.Login();
        // Ticking Do not ask me this again and answering No keeps the user logged in; the next
        // logout then goes straight to the login screen with no dialog.
        app.Do("tab 1", "nav navigation_logout", "choose 0", "button No");
        var t = app.Do("nav navigation_logout");
        Assert.Contains("(BrideTia.MainActivity)", t);
        Assert.DoesNotContain("dialog", t);
    }

    [Fact]
    public void ConfirmLogoutCheckboxKeepsItsStateAcrossScreensAndStarts()
    {
        using var app = new App();
        app.Login();
        app.Do("tab 2", "check chkConfirmLogout", "tab 1");
        // The tick survives leaving the tab, and after a restart and a new login.
        Assert.Contains("chkConfirmLogout \"Confirm before logout\" [on]", app.Do("tab 2"));
        app.Restart();
        app.Login();
        Assert.Contains("chkConfirmLogout \"Confirm before logout\" [on]", app.Do("tab 2"));
    }

    [Fact]
    public void ChangedPasswordLogsOutAndOnlyTheNewOneLogsIn()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tab 2", "tap imgChangPass", "type txtCurrentPassord Jones@2024", "type txtPassword Newpass#99",
            "type txtConfirmPassword Newpass#99", "tap btnChangePass");
        Assert.Contains("dialog \"Success\": Password changed. Please login with new password.", s);
        Assert.Contains("(BrideTia.MainActivity)", app.Do("button Ok"));
        Assert.Contains("UserName, Password or Client Invalid", app.Login());
        Assert.Contains("(BrideTia.AppoTFolderSettTab)", app.Do("button Ok", "type txtPassword Newpass#99", "tap btnLogin"));
    }

    [Fact]
    public void ChangePasswordMeterMarkAndRefusals()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tab 2", "tap imgChangPass", "type txtCurrentPassord Jones");
        // The mark beside the current password stays a cross until the typed value matches it.
        Assert.Contains("imgAccept @drawable/cross_small", s);
        Assert.Contains("imgAccept @drawable/accept_small", app.Do("type txtCurrentPassord Jones@2024"));
        // Each strength step moves the bar by 25, from 0 for abc to 75 for Newpass#99; Replace
        // drops carriage returns so the two dump lines match on either newline style.
        Assert.Contains("ProgressBar1 0/100\nTextView progressStatus \"Strength : Unacceptable\"", app.Do("type txtPassword abc").Replace("\r", ""));
        Assert.Contains("ProgressBar1 25/100\nTextView progressStatus \"Strength : Weak\"", app.Do("type txtPassword Abcd-1234").Replace("\r", ""));
        Assert.Contains("ProgressBar1 50/100\nTextView progressStatus \"Strength : Ok\"", app.Do("type txtPassword Abcd#1234").Replace("\r", ""));
        Assert.Contains("ProgressBar1 75/100\nTextView progressStatus \"Strength : Strong\"", app.Do("type txtPassword Newpass#99").Replace("\r", ""));
        Assert.Contains("New and confirmPassword does not match", app.Do("type txtConfirmPassword Newpass#98", "tap btnChangePass"));
        Assert.Contains("Password does not meet complexity critera.", app.Do("button Ok", "type txtPassword abcdefgh", "type txtConfirmPassword abcdefgh", "tap btnChangePass"));
        Assert.Contains("Current password is incorrect", app.Do("button Ok", "type txtCurrentPassord x", "tap btnChangePass"));
        app.Do("button Ok", "back", "nav navigation_logout");
        // No confirmation stops this logout, and the default password still logs in because every
        // change was refused.
        Assert.Contains("(BrideTia.AppoTFolderSettTab)", app.Login());
        app.Do("tab 2", "tap imgChangPass", "type txtCurrentPassord Jones@2024", "type txtPassword Newpass#99", "type txtConfirmPassword Newpass#99");
        app.ServiceDown();
        Assert.Contains("dialog \"Fail\": Password not changed", app.Do("tap btnChangePass"));
    }

    [Fact]
    public void EachHelpItemRunsItsTutorialChainToTheEnd()
    {
        using var app = new App();
        app.Login();
        // Follows a tutorial chain: it collects the target after "->" on each guide line, and
        // dismiss moves on to the next guide; it ends when no guide line shows, with a cap of 10
        // targets so a loop cannot run forever.
        string Chain(string path)
        {
            var targets = new List<string>();
            for (var m = Regex.Match(Do(app, path), @"^guide .*-> (\S+)", RegexOptions.Multiline); m.Success && targets.Count < 10;
                 m = Regex.Match(app.Do("dismiss"), @"^guide .*-> (\S+)", RegexOptions.Multiline))
                targets.Add(m.Groups[1].Value);
            return string.Join(" ", targets);
        }
        // The chains run in turn on one session, each path starting from the screen the previous
        // chain left.
        Assert.Equal("navigation_new action_search navigation_logout", Chain("tab 1|nav navigation_info"));
        Assert.Equal("action_refresh action_search action_sort action_logout", Chain("tap lbl_item_TranscFold#3|nav help"));
        Assert.Equal("menu_back menu_logout", Chain("nav action_search|nav menu_tip"));
        Assert.Equal("navigation_logout chkConfirmLogout imgChangPass", Chain("tab 2|nav navigation_info"));
        Assert.Equal("bar_Refresh bar_Logout action_edit", Chain(Trans + "|nav bar_Help"));
        Assert.Equal("fwd back llPatientButton llCosignButton llReffererButton editTrans", Chain("tab 0|nav info"));
        Assert.Equal("bot_menu_items_transinfo_comm_ref bot_menu_items_transinfo_comm_logout action_edit", Chain("tab 2|nav bot_menu_items_transinfo_comm_tool"));
        // A transcription at status 16 or below has no Edit item: the Info tour ends at the associates.
        Assert.Equal("fwd back llPatientButton llCosignButton llReffererButton", Chain("back|back|tap lbl_item_TranscFold#1|tap AppPtHisName#0|nav info"));
        Assert.DoesNotContain("Exception", app.Screen);
    }
}
