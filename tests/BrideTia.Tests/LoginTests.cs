/// <summary>
/// Checks the login screen: an empty form names all three required fields, good credentials open
/// the tabbed screen with Appointments marked, and a wrong password stays on the login activity
/// with an error.
/// </summary>
public class LoginTests
{
    [Fact]
    public void EmptyFieldsAreNamedInTheInfoDialog()
    {
        using var app = new App();
        var screen = app.Do("tap btnLogin");
        Assert.Contains("Please provide required information.", screen);
        Assert.Contains("* User.", screen);
        Assert.Contains("* Password.", screen);
        Assert.Contains("* Client.", screen);
    }

    [Fact]
    public void GoodCredentialsLandOnTheAppointmentsTabAndTheFoldersShowTheirCounts()
    {
        using var app = new App();
        var screen = app.Login();
        Assert.Contains("(BrideTia.AppoTFolderSettTab)", screen);
        Assert.Contains("Appointments*", screen);
        screen = app.Do("tab 1");
        // Tab 1 lists the folders, with the Queued folder holding two.
        Assert.Contains("lbl_item_TranscFold \"Queued\"  TextView lbl_item_TranscFoldCount \"( 2 )\"", screen);
    }

    [Fact]
    public void WrongPasswordIsRefused()
    {
        using var app = new App();
        var screen = app.Login(password: "wrong");
        Assert.Contains("UserName, Password or Client Invalid", screen);
        Assert.Contains("(BrideTia.MainActivity)", screen);
    }
}
