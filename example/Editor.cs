using System;
using System.ComponentModel;
using System.Windows.Forms;

// A small editor window that does IO.IO's caller's part: the text box, the current file name and the changed flag.
public class Editor : Form
{
	private readonly IO.IO io = new IO.IO();
	private readonly RichTextBox txtBox = new RichTextBox();
	private string filename = "";
	private bool changed;

	public Editor()
	{
		txtBox.Dock = DockStyle.Fill;
		txtBox.TextChanged += delegate { changed = true; };
		Controls.Add(txtBox);
		ToolStripMenuItem file = new ToolStripMenuItem("&File");
		// Clear fires TextChanged, so changed is reset after it. NewFile returns null when the
		// user cancels, and then the text is kept.
		file.DropDownItems.Add("&New", null, delegate { if (io.NewFile(txtBox, filename, changed) != null) { filename = ""; txtBox.Clear(); changed = false; } });
		file.DropDownItems.Add("&Open", null, delegate { Take(io.Open(txtBox, filename, changed)); });
		// Save returns "" when no name was chosen, so the text stays marked changed only in that
		// case.
		file.DropDownItems.Add("&Save", null, delegate { filename = io.Save(txtBox, filename, changed); changed &= filename == ""; });
		file.DropDownItems.Add("Save &As", null, delegate { Take(io.SaveAs(txtBox, filename, changed)); });
		file.DropDownItems.Add("E&xit", null, delegate { Close(); });
		MenuStrip menu = new MenuStrip();
		menu.Items.Add(file);
		Controls.Add(menu);
	}

	// Takes the name of a file just opened or saved; null, or the name kept, means none was.
	private void Take(string name)
	{
		if (name != null && name != filename)
		{
			filename = name;
			changed = false;
		}
	}

	protected override void OnClosing(CancelEventArgs e)
	{
		// quit returns true when the user cancels, and that keeps the window open.
		e.Cancel = io.quit(txtBox, filename, changed);
	}

	[STAThread]
	public static void Main()
	{
		Application.Run(new Editor());
	}
}
