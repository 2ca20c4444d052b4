/*
 * Drives the app end to end through App's text commands against the stub service, and checks
 * substrings of the screen dump, where list rows carry a "  #n " marker and widgets show their
 * type, id and quoted text. The tests cover the day's appointment list, deletes, the recorder
 * screen, recording and playback, and uploads with their failures. They also cover patients and
 * associates created or edited for a dictation with no appointment. Changes made elsewhere are
 * direct HTTP calls to the stub service's RemoveAppointment.
 */
using System.Globalization;

public class AppointmentTests
{
    /// <summary>
    /// Picks row n of the appointment list from the dump: the first line that starts with "  #n "
    /// and holds an AppoId, so rows of other lists are passed over; First throws if no such row is
    /// shown.
    /// </summary>
    static string Row(string screen, int n) => screen.Split('\n').First(l => l.StartsWith($"  #{n} ") && l.Contains("AppoId"));

    [Fact]
    public void TodaysAppointmentsAreListedAndAnotherDateCanBePicked()
    {
        using var app = new App();
        var s = app.Login();
        // Today's list has four rows; row 0 (1001) carries the uploaded mark and no delete icon,
        // while row 2 (1003) can be deleted.
        Assert.Contains("ListView lvAppointments 4 rows", s);
        Assert.Contains("AppoTime \"09:00\"  TextView AppoName \"Margaret Wilson\"  TextView AppoId \"1001\"  ImageView AppoUploaded", Row(s, 0));
        Assert.DoesNotContain("appoDelete", Row(s, 0));
        Assert.Contains("AppoName \"New Appo\"  TextView AppoId \"1003\"  ImageView appoDelete", Row(s, 2));
        // Picking tomorrow in the date dialog moves the list to that day, which holds only 1005.
        s = app.Do("tap imgAppoListDate", $"date {DateTime.Today.AddDays(1):yyyy-MM-dd}", "button OK");
        Assert.Contains("ListView lvAppointments 1 rows", s);
        Assert.Contains("AppoName \"Robert Brown\"  TextView AppoId \"1005\"", Row(s, 0));
    }

    [Fact]
    public async Task AnAppointmentIsDeletedUnlessTheServiceRefuses()
    {
        using var app = new App();
        app.Login();
        // appoDelete#1 is the delete icon of row 1, here 1002; once the dialog is closed that id
        // is gone from the list.
        var s = app.Do("tap appoDelete#1");
        Assert.Contains("dialog \"Success\": Appointment deleted successfully", s);
        s = app.Do("button Ok");
        Assert.DoesNotContain("\"1002\"", s);
        // Meanwhile the appointment in row 1 (1003) goes elsewhere; the service then refuses.
        await new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("ENABLE_SERVICE") + "/EnableMobileService/api/eRecord/RemoveAppointment?Appoid=1003");
        // With 1002 gone, row 1 is now 1003, which the service refuses to delete after its removal
        // elsewhere.
        s = app.Do("tap appoDelete#1");
        Assert.Contains("dialog \"Invalid\": This appointment is being processed and cannot be deleted", s);
        // With the service unreachable the delete fails with a message, and a later delete still runs.
        app.Do("button Ok");
        app.ServiceDown();
        Assert.Contains("dialog \"Error\"", app.Do("tap appoDelete#1"));
        // A second try after the first error gets the same error dialog, so a failed delete leaves
        // the screen able to run another.
        Assert.Contains("dialog \"Error\"", app.Do("button Ok", "tap appoDelete#1"));
    }

    [Fact]
    public void TheRecorderShowsTheAppointment()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tap AppoName#0");
        Assert.Contains("(BrideTia.RecorderInfo)", s);
        Assert.Contains("txtPtName \"Margaret Wilson\"", s);
        Assert.Contains("txtPtId \"201\"", s);
        // The expected age is this year minus 1948, so it follows the date the test runs on.
        Assert.Contains($"txtAge \"{DateTime.Today.Year - 1948}\"", s);
        Assert.Contains("txtGender \"F\"", s);
        Assert.Contains("txtAssociates \"*Peter Hall Susan Lee\"", s);
        Assert.Contains("textAppoTime \"09:00:00\"", s);
        Assert.Contains("txtStatus \"Queued\"", s);
        Assert.Contains("txTranscriptionist \"Tina Miller\"", s);
        Assert.Contains("Spinner spinner1 4 rows, selected 0", s);
        Assert.Contains("DocTypeName \"Consultation Report\"", s);
        Assert.Contains("Spinner spinner2 3 rows, selected 0", s);
        Assert.Contains("LocationName \"Day Surgery\"", s);
    }

    [Fact]
    public void ADictationIsRecordedPausedResumedStoppedAndDeleted()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tap AppoName#1", "menu nav_append");
        Assert.Contains("No dictation recorded", s);
        // Each tap on btnRecord moves on through recording, paused and resumed, as the status text
        // shows.
        Assert.Contains("TextView status \"Recording\"", app.Do("button Ok", "tap btnRecord"));
        Assert.Contains("TextView status \"Recording paused\"", app.Do("wait 1000", "tap btnRecord"));
        Assert.Contains("TextView status \"Recording resumed\"", app.Do("tap btnRecord"));
        s = app.Do("wait 1000", "tap btnStopRecord");
        Assert.Contains("TextView status \"Dictation recorded\"", s);
        // Once stopped, the record button gives way to the play button; deleting the take brings
        // back the microphone icon and removes play.
        Assert.Contains("ImageButton imgPlay", s);
        Assert.DoesNotContain("btnRecord", s);
        s = app.Do("tap btnDelete");
        Assert.Contains("TextView status \"Deleted\"", s);
        Assert.Contains("ImageView btnRecord @drawable/ic_mic", s);
        Assert.DoesNotContain("imgPlay", s);
    }

    [Fact]
    public void TheTakeAndAnUploadedDictationPlayBack()
    {
        using var app = new App();
        app.Login();
        // 3 s recorded, 2 s paused, 5 s recorded: an 8 s take.
        var s = app.Do("tap AppoName#1", "tap btnRecord", "wait 3000", "tap btnRecord", "wait 2000", "tap btnRecord", "wait 5000", "tap btnStopRecord", "tap imgPlay", "wait 1000");
        Assert.Contains("TextView status \"Playing\"", s);
        // After 1 s of playback the clock reads 0:01, and the total is 0:08: the 3 s and 5 s
        // recorded, with the 2 s pause left out.
        Assert.Contains("lblTime \"0:01\"", s);
        Assert.Contains("lblTimeComplete \"0:08\"", s);
        // Forward moves the position from 0:01 to 0:06, and backward brings it back to 0:01, a 5 s
        // step each way.
        Assert.Contains("lblTime \"0:06\"", app.Do("tap imgForward", "wait 100"));
        Assert.Contains("lblTime \"0:01\"", app.Do("tap imgBackward", "wait 100"));
        // imgPlay while playing pauses, so after 3 s the clock still reads 0:01.
        Assert.Contains("lblTime \"0:01\"", app.Do("tap imgPlay", "wait 3000"));
        // Resuming and skipping twice goes past the 8 s end (1 + 5 + 5 = 11 s), which ends
        // playback.
        s = app.Do("tap imgPlay", "tap imgForward", "tap imgForward", "wait 100");
        Assert.Contains("TextView status \"Play Completed\"", s);
        // Back on the list, row 0 (1001, already uploaded) plays an earlier dictation of 42 s.
        s = app.Do("back", "tap AppoName#0", "tap imgPlay", "wait 2000");
        Assert.Contains("lblTime \"0:02\"", s);
        Assert.Contains("lblTimeComplete \"0:42\"", s);
    }

    [Fact]
    public void UploadWithNoLocationToPickIsRefused()
    {
        using var app = new App();
        app.Login("rpatel", "Patel#2024");
        var s = app.Do("tap AppoName#0");
        // For rpatel the location spinner is empty, yet the recorder opens with no line of the
        // dump starting with "!"; the leading newline lets the first line be checked too.
        Assert.Contains("Spinner spinner2 0 rows", s);
        Assert.DoesNotContain("\n!", "\n" + s);
        s = app.Do("back", "tap btnNewDictation", "tap btnRecord", "wait 2000", "tap btnStopRecord", "menu nav_append");
        Assert.Contains("dialog \"Required\": Select location", s);
    }

    [Fact]
    public void AnAppointmentDictationIsUploadedWithDateTimeTypeAndLocation()
    {
        using var app = new App();
        app.Login();
        app.Do("tap AppoName#2", "tap btnRecord", "wait 5000", "tap btnStopRecord");
        var s = app.Do("tap imgCalender", $"date {DateTime.Today.AddDays(1):yyyy-MM-dd}", "button OK", "tap imgTimer", "time 08:05", "button OK");
        // A date of tomorrow and a time of 08:05 are picked; the time field shows hours and
        // minutes unpadded, as "8:5".
        Assert.Contains("textAppoTime \"8:5\"", s);
        s = app.Do("item spinner1 2", "item spinner2 1", "menu nav_append");
        Assert.Contains("dialog \"Uploaded\": Dictation uploaded successfully!", s);
        s = app.Do("button Ok");
        // After the upload the list leads with 1003 at the picked time, marked uploaded.
        Assert.Contains("AppoTime \"08:05\"  TextView AppoName \"New Appo\"  TextView AppoId \"1003\"  ImageView AppoUploaded", Row(s, 0));
        s = app.Do("tap AppoName#0", "tap imgPlay", "wait 1000");
        Assert.Contains("txtStatus \"Dictated\"", s);
        Assert.Contains("Spinner spinner1 4 rows, selected 2", s);
        Assert.Contains("Spinner spinner2 3 rows, selected 1", s);
        Assert.Contains("lblTimeComplete \"0:05\"", s);
    }

    [Fact]
    public void AFailedUploadIsReportedAndTheTakeCanBeSentAgain()
    {
        using var app = new App();
        app.Login();
        app.Do("tap AppoName#2", "tap btnRecord", "wait 2000", "tap btnStopRecord");
        var ftp = Environment.GetEnvironmentVariable("ENABLE_FTP");
        // Port 9 on the local host refuses the connection, so the FTP transfer fails; the saved
        // address is put back afterwards.
        Environment.SetEnvironmentVariable("ENABLE_FTP", "ftp://127.0.0.1:9");
        var s = app.Do("menu nav_append");
        Assert.Contains("dialog \"Upload Failed\": Dictation upload failed!", s);
        Assert.DoesNotContain("progress:", s);
        Environment.SetEnvironmentVariable("ENABLE_FTP", ftp);
        s = app.Do("button Ok", "menu nav_append");
        // The same take, kept after the failure, is sent again to the working FTP address and
        // succeeds.
        Assert.Contains("dialog \"Uploaded\": Dictation uploaded successfully!", s);
    }

    [Fact]
    public async Task AnUploadTheServiceDoesNotRecordIsReportedAsFailed()
    {
        using var app = new App();
        app.Login();
        app.Do("tap AppoName#2", "tap btnRecord", "wait 2000", "tap btnStopRecord");
        // Meanwhile the appointment (1003) is removed elsewhere, so the service refuses the dictation's record.
        await new HttpClient().GetStringAsync(Environment.GetEnvironmentVariable("ENABLE_SERVICE") + "/EnableMobileService/api/eRecord/RemoveAppointment?Appoid=1003");
        var s = app.Do("menu nav_append");
        Assert.Contains("dialog \"Upload Failed\": Dictation upload failed!", s);
    }

    [Fact]
    public void ATakeOverTheSizeLimitIsRefusedWithAMessage()
    {
        using var app = new App();
        app.Login();
        // 50 min at 4000 bytes a second is over ajones's 10 MB limit.
        var s = app.Do("tap AppoName#2", "tap btnRecord", "wait 3000000", "tap btnStopRecord", "menu nav_append");
        // 3,000,000 ms is 3,000 s, and at 4,000 bytes a second that is 12,000,000 bytes, more than
        // 10 MB counted either as 10,000,000 or as 10,485,760 bytes; the refusal shows with no
        // progress line.
        Assert.Contains("dialog \"Upload\": Dictation file is over the 10 MB size limit", s);
        Assert.DoesNotContain("progress:", s);
    }

    [Fact]
    public void ATimePickedForADictationWithNoAppointmentIsSent()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tap btnNewDictation", "tap imgTimer", "time 08:05", "button OK", "tap btnRecord", "wait 2000", "tap btnStopRecord", "menu nav_append", "button Ok");
        // The dictation with no appointment gets the next id, 1009, and heads the list at the
        // picked 08:05 under the name New Appo.
        Assert.Contains("AppoTime \"08:05\"  TextView AppoName \"New Appo\"  TextView AppoId \"1009\"", Row(s, 0));
    }

    [Fact]
    public void APatientAndAnAssociateArePickedForADictationWithNoAppointment()
    {
        using var app = new App();
        app.Login();
        // Today's date is picked, then a patient search on first name "Ja" finds James Nguyen, id
        // 202.
        var s = app.Do("tap btnNewDictation", "tap imgCalender", $"date {DateTime.Today:yyyy-MM-dd}", "button OK",
            "menu menuSearchPt", "type etPtFirstname Ja", "tap imgPtSearch");
        Assert.Contains("#0 TextView txtPtName \"James Nguyen\"  TextView txtPtId \"202\"", s);
        s = app.Do("tap txtPtName#0", "menu menuSearchRef", "type etRefLstname Le", "tap imgRefSearch", "tap txtRefName#0");
        Assert.Contains("(BrideTia.RecorderInfo)", s);
        Assert.Contains("txtPtName \"James Nguyen\"", s);
        Assert.Contains("txtPtId \"202\"", s);
        Assert.Contains("txtGender \"M\"", s);
        Assert.Contains("txtAssociates \"Susan Lee\"", s);
        s = app.Do("tap btnRecord", "wait 2000", "tap btnStopRecord", "menu nav_append", "button Ok");
        // Today's list grows from four rows to five with the new dictation, id 1009, marked
        // uploaded.
        Assert.Contains("ListView lvAppointments 5 rows", s);
        Assert.Contains(s.Split('\n'), l => l.Contains("AppoName \"James Nguyen\"  TextView AppoId \"1009\"  ImageView AppoUploaded"));
    }

    [Fact]
    public void APatientIsCreatedAndEditedOnTheService()
    {
        using var app = new App();
        app.Login();
        var s = app.Do("tap btnNewDictation", "menu menuNewPt", "tap btnSave");
        Assert.Contains("Please provide required information. * First Name. * Last Name.", s);
        s = app.Do("button Ok", "type etPtFirstName Zoe", "type etPtLastName Quinn", "check rbFemale", "tap btnSave");
        // The success text is matched exactly as the app words it.
        Assert.Contains("dialog \"Success\": Patent Info Updated", s);
        s = app.Do("button Ok", "type etPtFirstname Zo", "tap imgPtSearch");
        Assert.Contains("(BrideTia.Fragments.SearchPatient)", s);
        Assert.Contains("txtPtName \"Zoe Quinn\"  TextView txtPtId \"206\"  TextView txtPtGender \"F\"", s);
        s = app.Do("tap txtPtName#0", "menu menuEditPt", "type etEmail zoe@", "tap btnSave");
        Assert.Contains("dialog \"Invalid\": Email id is not valid", s);
        s = app.Do("button Ok", "type etEmail zoe@mail.com", "type etPostCode 2112", "tap btnSave", "button Ok");
        Assert.Contains("txtPtName \"Zoe Quinn\"", s);
        s = app.Do("menu menuSearchPt", "type etPtFirstname Zo", "tap imgPtSearch");
        // The search row shows the saved post code 2112 and an empty birth date, since none was
        // picked.
        Assert.Contains("txtPtId \"206\"  TextView txtPtGender \"F\"  TextView txtPtDob \"\"  TextView txtPtPoCode \"2112\"", s);
    }

    [Fact]
    public void APatientsBirthDateIsSavedAsPickedOnADayFirstPhone()
    {
        // The default thread culture is set to en-GB, a day-first format, before App starts the
        // app; the finally block puts the old culture back so later tests see their usual one.
        var culture = CultureInfo.DefaultThreadCurrentCulture;
        CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
        try
        {
            using var app = new App();
            app.Login();
            var s = app.Do("tap btnNewDictation", "menu menuNewPt", "type etPtFirstName Zoe", "type etPtLastName Quinn",
                "tap imgCalender", "date 1980-03-25", "button OK", "tap btnSave");
            Assert.Contains("dialog \"Success\": Patent Info Updated", s);
            // Saving the edit form unchanged must keep the picked date, so the patient view shows
            // March 25, 1980, not a date with day and month swapped.
            s = app.Do("button Ok", "type etPtFirstname Zo", "tap imgPtSearch", "tap txtPtName#0", "menu menuEditPt", "tap btnSave");
            Assert.Contains("dialog \"Success\": Patent Info Updated", s);
            Assert.Contains("txtDob \"March 25, 1980\"", app.Do("button Ok"));
            s = app.Do("menu menuSearchPt", "type etPtFirstname Zo", "tap imgPtSearch");
            // The search row gives the birth date month first, 03/25/1980, even under the
            // day-first culture.
            Assert.Contains("txtPtName \"Zoe Quinn\"  TextView txtPtId \"206\"  TextView txtPtGender \"F\"  TextView txtPtDob \"03/25/1980\"", s);
        }
        finally
        {
            CultureInfo.DefaultThreadCurrentCulture = culture;
        }
    }

    [Fact]
    public void AnAssociateIsCreatedAndEditedOnTheService()
    {
        using var app = new App();
        app.Login();
        // Transcription 901's associates (Peter Hall among them) don't stay chosen for the recorder.
        app.Do("tab 1", "item Productionlistview 3", "item myList 1", "tab 0", "back", "back", "tab 0");
        var s = app.Do("tap btnNewDictation", "menu menuNewRef", "tap btnRefSave");
        Assert.Contains("Please provide required information. * First Name. * Last Name.", s);
        s = app.Do("button Ok", "type etFirstName Nina", "type etLastName Ross", "tap btnRefSave");
        Assert.Contains("dialog \"Success\": Associate Info Updated", s);
        // The new associate Nina Ross is the one shown for the next patient picked, found by first
        // name "Emi".
        s = app.Do("button Ok", "type etPtFirstname Emi", "tap imgPtSearch", "tap txtPtName#0");
        Assert.Contains("txtAssociates \"Nina Ross\"", s);
        // Peter Hall (301) is found by last name, picked and edited, and the email "ph@" is
        // refused.
        s = app.Do("menu menuSearchRef", "type etRefLstname Hall", "tap imgRefSearch", "tap txtRefName#0", "menu menuEditRef", "type etEmail ph@", "tap btnSave");
        Assert.Contains("dialog \"Invalid\": Email id is not valid", s);
        s = app.Do("button Ok", "type etEmail ph@gp.com", "type etPostCode 2096", "tap btnSave", "button Ok");
        Assert.Contains("txtAssociates \"Peter Hall\"", s);
        s = app.Do("menu menuSearchRef", "type etRefLstname Hall", "tap imgRefSearch");
        Assert.Contains("txtRefName \"Peter Hall\"  TextView txtRefId \"301\"  TextView txtPtPoCode \"2096\"", s);
    }
}
