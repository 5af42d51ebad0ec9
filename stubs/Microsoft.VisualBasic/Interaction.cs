// Stand-in for Microsoft.VisualBasic.Interaction.InputBox, which Debian's Mono does not ship:
// a modal dialog with a prompt, a text box, OK and Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic
{
	public sealed class Interaction
	{
		Interaction() {}

		/// <summary>Returns the text typed, or "" when the dialog is cancelled.</summary>
		public static string InputBox(string Prompt, string Title = "", string DefaultResponse = "", int XPos = -1, int YPos = -1)
		{
			using (Form form = new Form()) {
				Label label = new Label { Text = Prompt, Location = new Point(10, 10), Size = new Size(360, 40) };
				TextBox box = new TextBox { Text = DefaultResponse, Location = new Point(10, 55), Width = 360 };
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(214, 85) };
				Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 85) };
				form.Text = Title;
				form.ClientSize = new Size(380, 120);
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.Controls.AddRange(new Control[] { label, box, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;
				form.StartPosition = XPos < 0 || YPos < 0 ? FormStartPosition.CenterScreen : FormStartPosition.Manual;
				form.Location = new Point(XPos, YPos);
				return form.ShowDialog() == DialogResult.OK ? box.Text : "";
			}
		}
	}
}
