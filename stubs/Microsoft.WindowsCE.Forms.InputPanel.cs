// Stand-in for the device's soft keyboard (Microsoft.WindowsCE.Forms.InputPanel). A desktop has
// a real keyboard; frmMain only creates the panel.
namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel
    {
    }
}
