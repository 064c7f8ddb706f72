/*
 * The base form of the tool's dialogs (FrmTestTool). Its users call only Form members, so it is a
 * plain Form.
 */
using System.Windows.Forms;

namespace BelreDor.UControl.BaseForm
{
    public class FrmDialog : Form
    {
    }
}
