// The close button of the FTUE guide dialog; closes it as SVButtonCloseDialog does.
public class SVButtonCloseDialogExtent : SVButtonCloseDialog
{
}
