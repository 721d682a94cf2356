/*
 * Numeric codes for message-box outcomes and button sets; the explicit values leave gaps, so
 * YesNoCancel is 3 and Yes is 6.
 */
namespace ProcessViz.Desktop
{
    public enum CustomMessageBoxReturnValue : int
    {
        Cancel,
        OkYesApply,
        NoDiscard,
    }

    public enum DVTMessageBoxButtons : int
    {
        OK,
        OKCancel,
        YesNoCancel = 3,
        YesNo,
        ApplyDiscard,
        ApplyDiscardCancel
    }

    public enum DVTMessageBoxResults : int
    {
        None,
        OK,
        Cancel,
        Yes = 6,
        No,
        Apply,
        Discard
    }
}
