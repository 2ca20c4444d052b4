/*
 * Walks the transcription folders, folder lists, search, the three transcription tabs and the
 * moves between transcriptions, asserting on the screen text each app command returns. Open builds
 * a logged-in App already on the folder list, optionally runs more commands, and leaves disposal
 * to the caller. Tids reads a list's transcription ids in screen order, so sort and filter results
 * compare as one string. Elsewhere changes data straight through the service, with the base
 * address taken from the ENABLE_SERVICE environment variable. This lets tests check that refresh
 * commands pick up changes not made in the app.
 */
using System.Globalization;
using System.Text.RegularExpressions;

public class TranscriptionTests
{
    // Folder rows: 1 Typing, 3 Queued (905 dated before 901), 4 Transcribing, 5 Charts, 6 Medico Legal, 7 On Hold.
    static string Folder(int row) => "item Productionlistview " + row;

    static App Open(params string[] more)
    {
        var app = new App();
        app.Login();
        // Tab 1 is the folder list, so the extra commands start from there.
        app.Do(new[] { "tab 1" }.Concat(more).ToArray());
        return app;
    }

    /// <summary>
    /// For example, a list with rows for 905 then 901 gives "905,901"; an empty list gives "".
    /// </summary>
    static string Tids(string s) => string.Join(",", Regex.Matches(s, "AppPHisTranscId \"(\\d+)\"").Select(m => m.Groups[1].Value));

    // Another user's change on the service.
    static void Elsewhere(string call) =>
        new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("ENABLE_SERVICE") + "/EnableMobileService/api/eRecord/" + call).Wait();

    [Fact]
    public void FoldersShowCountsAndIconsAndRefreshReloadsThem()
    {
        using var app = Open();
        // Counts are shown as "( n )" next to each folder's icon.
        Assert.Contains("TFolderImg @drawable/TFolderQueued  TextView lbl_item_TranscFold \"Queued\"  TextView lbl_item_TranscFoldCount \"( 2 )\"", app.Screen);
        Assert.Contains("TFolderImg @drawable/TFolderCompleted  TextView lbl_item_TranscFold \"Complete\"  TextView lbl_item_TranscFoldCount \"( 1 )\"", app.Screen);
        // Completing 905 elsewhere moves one transcription: after the refresh, Queued drops from 2
        // to 1 and Complete rises from 1 to 2.
        Elsewhere("CompleteTranscription?tid=905&csid=101");
        var s = app.Do("nav navigation_new");
        Assert.Contains("\"Queued\"  TextView lbl_item_TranscFoldCount \"( 1 )\"", s);
        Assert.Contains("\"Complete\"  TextView lbl_item_TranscFoldCount \"( 2 )\"", s);
    }

    [Fact]
    public void FolderListSortsKeepsTheSortRefreshesAndGoesBack()
    {
        using var app = Open(Folder(3));
        Assert.Contains("title: Queued", app.Screen);
        // The default order is by date, so 905 comes first.
        Assert.Equal("905,901", Tids(app.Screen));
        var s = app.Do("nav action_sort");
        // The (o) marks the current choice. Choose 2 picks Transcription Id, so 901 sorts before
        // 905, and the dialog closes.
        Assert.Contains("dialog \"Currently visible by\": items: (o) Date | ( ) Patient Name | ( ) Transcription Id | ( ) Audio id", s);
        Assert.Equal("901,905", Tids(app.Do("choose 2")));
        Assert.DoesNotContain("dialog", app.Screen);
        // Refresh keeps the chosen sort, and choose 0 restores date order.
        Assert.Equal("901,905", Tids(app.Do("nav action_refresh")));
        Assert.Equal("905,901", Tids(app.Do("nav action_sort", "choose 0", "nav action_refresh")));
        app.Do("nav action_sort", "choose 2");
        // The id sort is chosen again and must survive a restart and a new login.
        app.Restart();
        app.Login();
        Assert.Equal("901,905", Tids(app.Do("tab 1", Folder(3))));
        Elsewhere("CompleteTranscription?tid=901&csid=101");
        // Completing 901 elsewhere drops it from the refreshed list.
        Assert.Equal("905", Tids(app.Do("nav action_refresh")));
        s = app.Do("back");
        // Back leaves the folder's list and returns to the ten folder rows.
        Assert.Contains("ListView Productionlistview 10 rows", s);
        Assert.Contains("title: Evlerix", s);
    }

    [Fact]
    public void SearchFindsByDateAndDocumentTypeFromTheFoldersAndWithinTheFolderFromAList()
    {
        using var app = Open("nav action_search");
        // The document type spinner opens on its last row, None, while location None is row 3.
        Assert.Contains("Spinner DocTypeList 5 rows, selected 4", app.Screen);
        Assert.Contains("#4 TextView DocTypeName \"None\"", app.Screen);
        Assert.Contains("#3 TextView LocationName \"None\"", app.Screen);
        // Dictation dates from four days ago through today, with the first document type, find 906
        // and 901.
        var s = app.Do("tap imgCalenderDictSta", $"date {DateTime.Today.AddDays(-4):yyyy-MM-dd}", "button OK", "tap imgCalenderDictEnd", "button Today",
            "item DocTypeList 0", "tap btnSearchPt");
        Assert.Contains("title: Search Result", s);
        Assert.Equal("906,901", Tids(s));
        Assert.Contains("TransFolderStat \"Folder Queued\"", s);
        // Searching from inside the Queued folder by first name narrows the result to 901 alone.
        s = app.Do("back", Folder(3), "nav action_search", "type txtFname Wilson", "tap btnSearchPt");
        Assert.Equal("901", Tids(s));
        // The search screen's own back item returns to the folder list.
        s = app.Do("nav action_search", "nav menu_back");
        Assert.Contains("ListView Productionlistview 10 rows", s);
    }

    [Fact]
    public void SearchSendsTheDatesInTheInvariantFormOnAThaiPhone()
    {
        // The picker command is built before the switch, since DefaultThreadCurrentCulture also
        // feeds this thread's CurrentCulture when no culture was set on it.
        var from = $"date {DateTime.Today.AddDays(-4):yyyy-MM-dd}";
        var culture = CultureInfo.DefaultThreadCurrentCulture;
        // th-TH formats years in the Thai Buddhist calendar, so dates sent in the current culture
        // would carry another year; the search must still find the same two transcriptions. The
        // previous default is restored in finally.
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("th-TH");
        try
        {
            using var app = Open("nav action_search", "tap imgCalenderDictSta", from, "button OK", "tap imgCalenderDictEnd", "button Today",
                "item DocTypeList 0", "tap btnSearchPt");
            Assert.Equal("906,901", Tids(app.Screen));
        }
        finally { CultureInfo.DefaultThreadCurrentCulture = culture; }
    }

    [Fact]
    public void SearchRefusesANonNumberIdAndHalfADateRange()
    {
        using var app = Open("nav action_search", "type txtTScriptID 9a");
        // A non-number id is reported in an Error dialog carrying the parse message.
        Assert.Contains("dialog \"Error\": The input string '9a'", app.Do("tap btnSearchPt"));
        // Typing with no text clears the id; a start dictation date alone is then refused.
        var s = app.Do("button Ok", "type txtTScriptID", "tap imgCalenderDictSta", "button Today", "tap btnSearchPt");
        Assert.Contains("dialog \"Invalid\": Select start and end dictation date", s);
        // Appointment dates need both ends too, and no result list opens.
        s = app.Do("button Ok", "tap imgCalenderAppoEnd", "button Today", "tap btnSearchPt");
        Assert.Contains("dialog \"Invalid\": Select start and end appointment date", s);
        Assert.DoesNotContain("myList", s);
        // Clear empties each picker; with no criteria at all, the search returns all 11
        // transcriptions.
        s = app.Do("button Ok", "tap imgCalenderAppoEnd", "button Clear", "tap imgCalenderDictSta", "button Clear", "tap btnSearchPt");
        Assert.Contains("ListView myList 11 rows", s);
    }

    [Fact]
    public void OpeningShowsThreeTabsPastStatus16AndOnlyInfoAtOrBelow()
    {
        using var app = Open(Folder(3), "item myList 0");
        Assert.Contains("title: Tid: 905", app.Screen);
        // The asterisk marks the tab shown, and a Queued item opens on Transcription.
        Assert.Contains("tabs: Info | Transcription* | Comments", app.Screen);
        var s = app.Do("back", "back", Folder(1), "item myList 0");
        Assert.Contains("title: Tid: 904", s);
        // The newline right after Info* shows that Info is the only tab for the Typing item.
        Assert.Contains("tabs: Info*\n", s);
        Assert.Contains("txtTranscId \"904\"", s);
    }

    [Fact]
    public void AFailedRefreshLeavesNoRowOfTheOldList()
    {
        using var app = Open(Folder(3));
        app.ServiceDown();
        Assert.Contains("dialog \"Invalid\"", app.Do("nav action_refresh"));
        // After the failed refresh the list holds no row, so tapping row 0 must not surface a
        // System exception in the screen text.
        Assert.DoesNotContain("! System.", app.Do("button Ok", "item myList 0"));
    }

    [Fact]
    public void BackAndUpFromATranscriptionLeaveItsScreen()
    {
        using var app = Open(Folder(3), "item myList 0", "back");
        // Screens lists the screens still open; the transcription screen must be gone after back
        // and after up.
        Assert.DoesNotContain("InfoTransCommentTab", app.Screens());
        app.Do("item myList 0", "up");
        Assert.DoesNotContain("InfoTransCommentTab", app.Screens());
    }

    [Fact]
    public void TheLetterShowsAndRefreshReloadsIt()
    {
        using var app = Open(Folder(3), "item myList 1");
        // The web view wraps the stored body with the addressee block and the heading.
        Assert.Contains("web: <html><body><p>Dr Peter Hall<br/>Manly Family Practice</p><p>Re: Margaret Wilson</p>", app.Screen);
        Elsewhere("UpdateTransctiptionByTranscriptionId?transId=901&Transcription=" + Uri.EscapeDataString("<p>Revised.</p>"));
        // The body is replaced elsewhere, and bar_Refresh reloads it, with the salutation and
        // closing kept around the new body.
        Assert.Contains("<p>Dear Peter</p><p>Revised.</p><p>Yours sincerely", app.Do("nav bar_Refresh"));
    }

    [Fact]
    public void EditingTheTextSavesItAndCancelChangesNothing()
    {
        using var app = Open(Folder(3), "item myList 1");
        // The editor holds only the body, without the surrounding letter.
        Assert.Contains("editor: \"<p>Thank you for referring Mrs Wilson,", app.Do("menu action_edit"));
        var s = app.Do("type <p>Seen & reassured.</p>", "button Save");
        Assert.Contains("<p>Dear Peter</p><p>Seen & reassured.</p>", s);
        // Cancel drops the typed text, so the shown letter and the editor both keep the saved
        // body.
        s = app.Do("menu action_edit", "type <p>Dropped.</p>", "button Cancel");
        Assert.Contains("<p>Dear Peter</p><p>Seen & reassured.</p>", s);
        Assert.Contains("editor: \"<p>Seen & reassured.</p>\"", app.Do("menu action_edit"));
    }

    [Fact]
    public void TheCommentIsEditedSavedAndThereOnTheNextOpen()
    {
        using var app = Open(Folder(3), "item myList 1", "tab 2");
        Assert.Contains("EditText txtComments \"Please check the dose of apixaban.\" (disabled)", app.Screen);
        // The first action_edit enables the comment and the second saves it; the spaces around the
        // typed text are gone in the stored comment.
        var s = app.Do("menu action_edit", "type txtComments  Dose checked & kept. ", "menu action_edit");
        Assert.Contains("toast: Comments Saved", s);
        // Reopening through the folders shows the saved comment, disabled again.
        s = app.Do("back", "back", Folder(3), "item myList 1", "tab 2");
        Assert.Contains("EditText txtComments \"Dose checked & kept.\" (disabled)", s);
    }

    [Fact]
    public void ACommentNotSavedIsNotToldSavedAndMovesNeedTheList()
    {
        using var app = Open(Folder(3));
        app.ServiceDown();
        foreach (var c in new[] { "item myList 1", "tab 2" })
            for (var t = app.Do(c); t.Contains("buttons: Ok"); t = app.Do("button Ok")) { }
        // With the list unloaded, there is nothing to move to in either direction.
        Assert.Contains("dialog \"Not Found\": No further transcriptions", app.Do("menu action_next"));
        Assert.Contains("dialog \"Not Found\": No previous transcriptions", app.Do("button Ok", "menu action_previous"));
        var s = app.Do("button Ok", "menu action_edit", "type txtComments Seen", "menu action_edit");
        // The failed save shows the connection error and no success toast.
        Assert.DoesNotContain("Comments Saved", s);
        Assert.Contains("dialog \"Error\": Connection refused", s);
    }

    [Fact]
    public void PreviousAndNextFollowTheListFromEachTab()
    {
        using var app = Open(Folder(3), "item myList 0");
        // The Transcription tab moves with action_show_next/previous, Info with frwd/bkwd and
        // Comments with action_next/previous. Each reports Not Found past either end of the
        // two-item Queued list.
        Assert.Contains("Re: Margaret Wilson", app.Do("menu action_show_next_transcription"));
        Assert.Contains("dialog \"Not Found\": No further transcriptions", app.Do("menu action_show_next_transcription"));
        Assert.Contains("Re: James Nguyen", app.Do("button Ok", "menu action_show_previous_transcription"));
        Assert.Contains("txtTranscId \"901\"", app.Do("tab 0", "menu frwd"));
        Assert.Contains("txtTranscId \"905\"", app.Do("menu bkwd"));
        Assert.Contains("dialog \"Not Found\": No previous transcriptions", app.Do("menu bkwd"));
        Assert.Contains("txtComments \"Please check the dose of apixaban.\"", app.Do("button Ok", "tab 2", "menu action_next"));
        // Moving back to 905 shows its empty comment.
        Assert.Contains("txtComments \"\"", app.Do("menu action_previous"));
        // After a move, Edit acts on the transcription shown, in the Transcription tab and then in the Comments tab.
        Assert.Contains("editor: \"<p>Thank you for referring Mrs Wilson", app.Do("tab 1", "menu action_show_next_transcription", "menu action_edit"));
        var s = app.Do("button Cancel", "tab 2", "menu action_edit");
        Assert.DoesNotContain("editor:", s);
        // The newline right after the comment text means no "(disabled)" follows, so Edit in the
        // Comments tab enables the comment instead of opening the letter editor.
        Assert.Contains("EditText txtComments \"Please check the dose of apixaban.\"\n", s);
    }

    [Fact]
    public void NextFollowsThePatientSortInTheTranscriptionTab()
    {
        // Choose 1 sorts by patient name, and next follows that order rather than date order.
        using var app = Open(Folder(3), "nav action_sort", "choose 1", "item myList 0");
        Assert.Contains("Re: James Nguyen", app.Screen);
        Assert.Contains("Re: Margaret Wilson", app.Do("menu action_show_next_transcription"));
    }

    [Fact]
    public void CompleteAndCompleteAndViewNextFromEachTabMoveTranscriptionsToComplete()
    {
        // Completing and viewing next finishes 905 and shows 901.
        using var app = Open(Folder(3), "item myList 0", "menu action_complete_view_next");
        Assert.Contains("Re: Margaret Wilson", app.Screen);
        // 901 is the last one, so it is completed with none left to show.
        Assert.Contains("dialog \"Not Found\": No further transcriptions", app.Do("tab 2", "menu action_completenext"));
        var s = app.Do("button Ok");
        Assert.Contains("title: Queued", s);
        // Ok returns to the Queued list, now empty.
        Assert.Contains("ListView myList 0 rows", s);
        s = app.Do("back");
        Assert.Contains("\"Queued\"  TextView lbl_item_TranscFoldCount \"( 0 )\"", s);
        // Complete rises from 1 to 3.
        Assert.Contains("\"Complete\"  TextView lbl_item_TranscFoldCount \"( 3 )\"", s);
        // Folders 4 to 7 each complete one transcription from a different tab or menu item,
        // bringing Complete from 3 to 7.
        Assert.Contains("No further transcriptions", app.Do(Folder(4), "item myList 0", "tab 0", "menu compnvfwd"));
        Assert.Contains("dialog \"Success\": Transcription Completed", app.Do("button Ok", "back", Folder(5), "item myList 0", "menu action_complete"));
        Assert.Contains("Transcription Completed", app.Do("button Ok", "back", Folder(6), "item myList 0", "tab 0", "menu compd"));
        Assert.Contains("Transcription Completed", app.Do("button Ok", "back", Folder(7), "item myList 0", "tab 2", "menu action_complete"));
        s = app.Do("button Ok");
        // After the last Ok, the app returns to the list it came from, On Hold.
        Assert.Contains("title: On Hold", s);
        Assert.Contains("\"Complete\"  TextView lbl_item_TranscFoldCount \"( 7 )\"", app.Do("back"));
    }
}
