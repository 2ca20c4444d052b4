/*
 * Drives the transcription Info tab through the app's text commands and checks the screen text
 * each command returns. Open reaches a transcription in one of two ways: from the folder list, or,
 * with a null folder, by going Back from a transcription that is already open. It then finds rows
 * by their text through Row rather than by fixed positions. One editTrans menu tap enters edit
 * mode and Save taps it again, expecting the success dialog, so each edit test runs Open,
 * editTrans, its changes, Save and then a reopen to see what the service kept. Each test builds,
 * logs in and disposes its own App.
 */
using System.Text.RegularExpressions;

public class TransInfoTests
{
    /// <summary>
    /// Returns N from the first "#N " line whose later text on that same line contains the given
    /// text; for example, a line "#1 TextView ... AppPHisTranscId \"901\"" gives 1 for that id. The
    /// text is escaped so quotes and dots match literally, and with no match the empty group makes
    /// int.Parse throw.
    /// </summary>
    static int Row(string screen, string text) => int.Parse(Regex.Match(screen, @"#(\d+) [^\n]*" + Regex.Escape(text)).Groups[1].Value);

    // From the folders (or, with folder null, from the open transcription via Back): the transcription's Info tab.
    static string Open(App app, string tid, string folder = "Queued")
    {
        // The folder name is quoted so only the folder label itself matches. The null branch needs
        // a transcription already open, since Back is what leads to its list.
        var s = folder == null ? app.Do("back") : app.Do($"item Productionlistview {Row(app.Do("tab 1"), $"\"{folder}\"")}");
        // Tab 0 is the Info tab, so the result is that tab's screen.
        return app.Do($"item myList {Row(s, $"AppPHisTranscId \"{tid}\"")}", "tab 0");
    }

    // Runs the command and closes each error dialog it leaves.
    static string Ok(App app, string command)
    {
        var s = app.Do(command);
        while (s.Contains("buttons: Ok")) s = app.Do("button Ok");
        return s;
    }

    /// <summary>
    /// Precondition: the Info tab is already in edit mode. The second editTrans tap saves, and the
    /// Ok tap returns the screen behind the success dialog.
    /// </summary>
    static string Save(App app)
    {
        Assert.Contains("dialog \"Success\": Transcription Info Updated", app.Do("menu editTrans"));
        return app.Do("button Ok");
    }

    [Fact]
    public void InfoTabShowsTheTranscription()
    {
        using var app = new App();
        app.Login();
        var s = Open(app, "905");
        // The asterisk before a referrer name marks the primary associate, and the enclosure field
        // stays disabled outside edit mode.
        foreach (var v in new[] { "txtFolder \"Folder Queued\"", "txtAudioId \"5005\"", "txtTranscId \"905\"", "txtptId \"202\"",
            "txtPtName \"James Nguyen\"", "txtGender \"M\"", "txtDob \"09/30/1975\"", "txtClinician \"Dr Alice Jones\"",
            "txtDocType \"Consultation Report\"", "txtLocation \"North Branch\"", "txtEncl \"Home BP diary\" (disabled)",
            "txtCoAuthName \"Ravi Patel\"", "#0 TextView txtRefName \"*Susan Lee\"", "#1 TextView txtRefName \"Peter Hall\"", "editTrans \"Edit\"" })
            Assert.Contains(v, s);
        // Outside edit mode the add-associate button is not shown.
        Assert.DoesNotContain("ImageView addRef", s);
    }

    [Fact]
    public void EnclosureAndAppointmentAreSaved()
    {
        using var app = new App();
        app.Login();
        Open(app, "901");
        // The pickers take year-month-day and 24-hour input, while the Info tab shows the date as
        // month/day/year, as the asserts below read it back.
        app.Do("menu editTrans", "type txtEncl ECG and echo", "tap imgCalender", "date 2026-01-15", "button OK",
            "tap imgTimer", "time 14:30", "button OK");
        Save(app);
        // Reopening through Back reloads the Info tab, so these checks see what the save stored
        // rather than what was typed.
        var s = Open(app, "901", null);
        Assert.Contains("txtEncl \"ECG and echo\"", s);
        Assert.Contains("txtAppodate \"01/15/2026\"", s);
        Assert.Contains("textAppoTime \"14:30\"", s);
    }

    [Fact]
    public void PatientIsRemovedAddedEditedAndSaved()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        var s = app.Do("menu editTrans", "tap imgDeletePt");
        // Deleting the patient blanks the name on screen before anything is saved.
        Assert.Contains("txtPtName \"\"", s);
        // The search term is a name prefix, and the first result is taken.
        s = app.Do("tap addPt", "type etPtFirstname so", "tap imgPtSearch", "item list 0");
        Assert.Contains("txtPtName \"Sophie Taylor\"", s);
        // Saving the patient edit screen unchanged returns to the transcription screen, whose
        // class name appears in the screen text.
        Assert.Contains("(BrideTia.InfoTransCommentTab)", app.Do("tap editPt", "tap BtnSave"));
        s = app.Do("tap editPt", "type etEmail sophie@mail", "tap BtnSave");
        // An address without a domain dot is refused with a dialog. The typed fields remain, so
        // after Ok only the email is corrected and the last name changed.
        Assert.Contains("Email id is not valid", s);
        s = app.Do("button Ok", "type etEmail sophie@mail.com", "type etLastName Reed", "tap BtnSave");
        Assert.Contains("txtPtName \"Sophie Reed\"", s);
        Save(app);
        s = Open(app, "905", null);
        // The id becomes the chosen patient's, showing that the add replaced the removed patient
        // rather than renaming it.
        Assert.Contains("txtptId \"203\"", s);
        Assert.Contains("txtPtName \"Sophie Reed\"", s);
        Assert.Contains("etEmail \"sophie@mail.com\"", app.Do("menu editTrans", "tap editPt"));
    }

    [Fact]
    public void RemovedPatientStaysRemoved()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        app.Do("menu editTrans", "tap imgDeletePt");
        Save(app);
        var s = Open(app, "905", null);
        // An empty id shows the removal itself was stored, and edit mode then offers addPt again.
        Assert.Contains("txtptId \"\"", s);
        Assert.Contains("ImageView addPt", app.Do("menu editTrans"));
    }

    [Fact]
    public void AssociatesAreMadePrimaryRemovedAddedEditedAndSaved()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        // Saving an associate's edit screen unchanged leads back to the transcription screen.
        Assert.Contains("(BrideTia.InfoTransCommentTab)", app.Do("menu editTrans", "item lvAssociates 1", "tap editRef", "tap BtnSave"));
        // Making row 1 primary moves the asterisk but keeps the row order; after the save, the
        // primary is listed first.
        var s = app.Do("item lvAssociates 1", "tap primaryRef");
        Assert.Contains("#1 TextView txtRefName \"*Peter Hall\"", s);
        Assert.Contains("#0 TextView txtRefName \"Susan Lee\"", s);
        // Row 0 is no longer primary, so it can be deleted. The search list of 3 leaves out the
        // associate that remains.
        s = app.Do("item lvAssociates 0", "tap deleteRef", "tap addRef", "tap imgRefSearch");
        Assert.Contains("ListView list 3 rows", s);
        Assert.DoesNotContain("Peter Hall", s);
        // Row picks the search result by name, and the added associate follows the primary as row
        // 1.
        s = app.Do($"item list {Row(s, "Mark Evans")}", "item lvAssociates 1", "tap editRef");
        Assert.Contains("etPhone \"02 9411 3000\"", s);
        app.Do("type etPhone 02 9411 3999", "tap BtnSave");
        Save(app);
        s = Open(app, "905", null);
        Assert.Contains("ListView lvAssociates 2 rows", s);
        Assert.Contains("#0 TextView txtRefName \"*Peter Hall\"", s);
        Assert.Contains("#1 TextView txtRefName \"Mark Evans\"", s);
        Assert.Contains("etPhone \"02 9411 3999\"", app.Do("menu editTrans", "item lvAssociates 1", "tap editRef"));
    }

    [Fact]
    public void AssociateButtonsNeedASelectionAndPrimaryHidesForThePrimary()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        app.Do("menu editTrans");
        foreach (var b in new[] { "editRef", "deleteRef", "primaryRef" })
        {
            // Each of these buttons, with no associate selected, shows the Required dialog, and Ok
            // closes it.
            Assert.Contains("dialog \"Required\": No associates selected", app.Do($"tap {b}"));
            Assert.DoesNotContain("dialog", app.Do("button Ok"));
        }
        // Row 0 holds the primary, so the make-primary button is hidden for it.
        Assert.DoesNotContain("ImageView primaryRef", app.Do("item lvAssociates 0"));
        Assert.Contains("ImageView primaryRef", app.Do("item lvAssociates 1"));
    }

    [Fact]
    public void CoSignerIsRemovedAndAddedFromTheList()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        app.Do("menu editTrans", "item lvCoAuth 0", "tap deleteCoAuth");
        Save(app);
        var s = Open(app, "905", null);
        Assert.Contains("ListView lvCoAuth 0 rows", s);
        s = app.Do("menu editTrans", "tap addCoAuth");
        // After the removal, the picker offers the removed co-signer again, and choose 0 restores
        // it.
        Assert.Contains("dialog \"Make your selection\"", s);
        Assert.Contains("txtCoAuthName \"Ravi Patel\"", s);
        app.Do("choose 0");
        Save(app);
        Assert.Contains("txtCoAuthName \"Ravi Patel\"", Open(app, "905", null));
    }

    [Fact]
    public void CoSignerPickerLeavesOutCoSignersAndRemoveNeedsASelection()
    {
        using var app = new App();
        app.Login();
        Open(app, "905");
        var s = app.Do("menu editTrans", "tap addCoAuth");
        Assert.Contains("dialog \"Make your selection\"", s);
        // Picker rows appear indented as "#0". With the one co-signer already assigned, the picker
        // has none.
        Assert.DoesNotContain("    #0", s);
        // Cancel closes the picker, and the delete button with no selection shows its own message.
        Assert.Contains("No Co-Auth selected", app.Do("button Cancel", "tap deleteCoAuth"));
    }

    [Fact]
    public void UnchangedAppointmentIsNotSentAfterAnAddScreen()
    {
        using var app = new App();
        app.Login();
        Open(app, "901");
        // The other transcription's Info tab is loaded first in this session. 905's empty
        // appointment time must stay empty after returning from the add-associate screen and after
        // saving.
        Open(app, "905", null);
        var s = app.Do("menu editTrans", "tap addRef", "tap imgRefSearch", "item list 0");
        Assert.Contains("textAppoTime \"\"", s);
        Save(app);
        Assert.Contains("textAppoTime \"\"", Open(app, "905", null));
    }

    [Fact]
    public void MovesAndSaveAfterTheLoadsFailedShowDialogs()
    {
        using var app = new App();
        app.Login();
        // The Queued folder is opened before the service goes down, so only the transcription
        // loads fail.
        app.Do("tab 1", "item Productionlistview 3");
        app.ServiceDown();
        Ok(app, "item myList 0");
        Ok(app, "tab 0");
        // With the loads failed, there is no list to move through, so both directions report Not
        // Found. The second editTrans tap tries to save and gets the error dialog.
        Assert.Contains("dialog \"Not Found\": No further transcriptions", app.Do("menu frwd"));
        Assert.Contains("dialog \"Not Found\": No previous transcriptions", app.Do("button Ok", "menu bkwd"));
        Assert.Contains("dialog \"Error\": Some error occured", app.Do("button Ok", "menu editTrans", "menu editTrans"));
    }
}
