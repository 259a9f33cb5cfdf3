namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Result kinds of parsing a server answer. A success is reported as TYPE_SUCCESS; the view models wait for TYPE_SUCCESS_PROCEED, the same value.
    /// </summary>
    public enum eParseResultType
    {
        TYPE_SUCCESS,
        TYPE_SUCCESS_PROCEED = TYPE_SUCCESS,
        TYPE_FAIL_NO_RESULTS,
        TYPE_FAIL_SERVER_ERROR,
        TYPE_FAIL_VDCURL_ERROR,
        TYPE_RECOVERABLE_SERVER_ERROR,
    }

    /// <summary>
    /// The collection of voice (VUI) analysis results; the parse result kinds are imported from here.
    /// </summary>
    public static class VuiAnalysisResultCollection
    {
    }
}
