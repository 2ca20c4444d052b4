/*
 * Calls the player time helpers and the service call formatters directly, without starting the
 * app.
 */
using BrideTia;
using eRecordBusiness.Service;

public class RulesTests
{
    [Fact]
    public void PlayerTimesAndProgress()
    {
        var u = new Utilities();
        // 3,723,000 ms is 1 h 2 min 3 s, written with the seconds padded to two digits; 59,999 ms
        // drops the part below a second.
        Assert.Equal("1:2:03", u.milliSecondsToTimer(3723000));
        Assert.Equal("0:59", u.milliSecondsToTimer(59999));
        Assert.Equal(25, u.getProgressPercentage(10000, 40000));
        Assert.Equal(0, u.getProgressPercentage(400, 900));
        Assert.Equal(10000, u.progressToTimer(25, 40000));
    }

    [Fact]
    public void ServiceCallForms()
    {
        // Date parts run day~month~year~hour~minute~second, with no padding.
        Assert.Equal("5~3~2016~14~7~9", ServiceEndPoints.FormatDate(new DateTime(2016, 3, 5, 14, 7, 9)));
        Assert.Equal("", ServiceEndPoints.FormatDate(null));
        Assert.Equal("GetLocations/?ClientStaffID=5&x=y",
            ServiceEndPoints.EndPointGetQueryString("GetLocations", new Dictionary<string, string> { { "ClientStaffID", "5" }, { "x", "y" } }));
        Assert.Equal("101,Dr Alice Jones", ServiceEndPoints.FormatString("\"[101,'Dr Alice Jones']\""));
    }
}
