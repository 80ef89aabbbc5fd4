/*
 * Drives IO.IO's Open, Save, SaveAs, NewFile and quit against real files in a fresh temporary
 * folder, answering each dialog they raise from a Windows Forms timer. Each test passes the box,
 * the current name and the changed flag, then checks the returned name or flag and the files'
 * contents. Answer also checks that exactly the scripted number of dialogs appeared.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class IOTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance per test, so each test gets its own folder, and Dispose removes
	/// it with everything inside.
	/// </summary>
	private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
	private readonly IO.IO io = new IO.IO();
	private readonly RichTextBox box = new RichTextBox();

	public IOTests()
	{
		// Mono's file dialogs refuse any file while they show a missing folder, such as a new machine's Desktop.
		Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
	}

	public void Dispose()
	{
		Directory.Delete(dir, true);
	}

	private string Script(string name, string text)
	{
		// A null text only builds the path, for a file that a Save dialog is to create; otherwise
		// the file is written first.
		string path = Path.Combine(dir, name);
		if (text != null)
			File.WriteAllText(path, text);
		return path;
	}

	// Answers the dialogs that call opens, in order: "Button", or "path|Button" in a file dialog.
	private static T Answer<T>(Func<T> call, params string[] answers)
	{
		int asked = 0;
		// The timer ticks on the UI thread while call sits in a modal dialog's message loop, so
		// its handler can find and press that dialog's buttons.
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form form in Application.OpenForms)
			{
				// Once the scripted answers run out, every further dialog gets Cancel, so it still
				// closes but then makes the count assert fail.
				string[] answer = (asked < answers.Length ? answers[asked] : "Cancel").Split('|');
				Button button = Find(form, answer[answer.Length - 1]);
				// A form without the wanted button is skipped, and at most one dialog is answered
				// per tick.
				if (button == null)
					continue;
				// In a file dialog the focused control is taken to be the name box, so the path is
				// typed there before the button is pressed.
				if (answer.Length > 1)
					form.ActiveControl.Text = answer[0];
				asked++;
				button.PerformClick();
				return;
			}
		};
		timer.Start();
		T result = call();
		timer.Dispose();
		// With no answers, any dialog at all fails here; Answer(call, "Yes", "Cancel") needs
		// exactly two.
		Assert.Equal(answers.Length, asked);
		return result;
	}

	private static Button Find(Control parent, string text)
	{
		foreach (Control control in parent.Controls)
		{
			// Only buttons are matched by text; other controls are searched depth first, so the
			// first match in control order wins.
			Button button = control as Button ?? Find(control, text);
			if (button != null && button.Text == text)
				return button;
		}
		return null;
	}

	[Fact]
	public void OpenLoadsTheChosenScriptOrReturnsNullWhenCancelled()
	{
		string path = Script("a.ose", "msg \"hi\"");
		Assert.Equal(path, Answer(() => io.Open(box, "", false), path + "|Open"));
		Assert.Equal("msg \"hi\"", box.Text);
		Assert.Null(Answer(() => io.Open(box, path, false), "Cancel"));
	}

	[Fact]
	public void OpenAsksToSaveChangedText()
	{
		string a = Script("a.osc", "old");
		string b = Script("b.ose", "other");
		string c = Script("c.ose", null);
		box.Text = "new";
		// Cancel at the save prompt returns the current name, a, which Editor.Take treats as
		// nothing opened.
		Assert.Equal(a, Answer(() => io.Open(box, a, true), "Cancel"));
		Assert.Equal(b, Answer(() => io.Open(box, a, true), "No", b + "|Open"));
		Assert.Equal("old", File.ReadAllText(a));
		box.Text = "new";
		Assert.Equal(b, Answer(() => io.Open(box, a, true), "Yes", b + "|Open"));
		Assert.Equal("new", File.ReadAllText(a));
		box.Text = "draft";
		Assert.Equal(b, Answer(() => io.Open(box, "", true), "Yes", c + "|Save", b + "|Open"));
		Assert.Equal("draft", File.ReadAllText(c));
		// With no name, Yes and then a cancelled Save dialog abort the open and return the empty
		// current name.
		Assert.Equal("", Answer(() => io.Open(box, "", true), "Yes", "Cancel"));
	}

	[Fact]
	public void SaveWritesTheNamedFile()
	{
		string path = Script("a.ose", "old");
		box.Text = "new";
		Assert.Equal(path, Answer(() => io.Save(box, path, true)));
		Assert.Equal("new", File.ReadAllText(path));
	}

	[Fact]
	public void SaveAndSaveAsAskForANameThroughTheDialog()
	{
		string a = Script("a.ose", null);
		string b = Script("b.osc", null);
		box.Text = "text";
		Assert.Equal(a, Answer(() => io.Save(box, "", true), a + "|Save"));
		Assert.Equal(b, Answer(() => io.SaveAs(box, a, true), b + "|Save"));
		Assert.Equal("text", File.ReadAllText(a));
		Assert.Equal("text", File.ReadAllText(b));
		Assert.Equal("", Answer(() => io.Save(box, "", true), "Cancel"));
		Assert.Equal(b, Answer(() => io.SaveAs(box, b, true), "Cancel"));
	}

	[Fact]
	public void NewFileSavesChangedTextWhenAsked()
	{
		string a = Script("a.ose", "old");
		string b = Script("b.ose", null);
		box.Text = "new";
		Assert.Equal("", Answer(() => io.NewFile(box, a, false)));
		Assert.Equal("", Answer(() => io.NewFile(box, a, true), "No"));
		Assert.Equal("old", File.ReadAllText(a));
		Assert.Equal("", Answer(() => io.NewFile(box, a, true), "Yes"));
		Assert.Equal("new", File.ReadAllText(a));
		Assert.Equal("", Answer(() => io.NewFile(box, "", true), "Yes", b + "|Save"));
		Assert.Equal("new", File.ReadAllText(b));
		// Null, unlike the empty name, means the new file was abandoned.
		Assert.Null(Answer(() => io.NewFile(box, a, true), "Cancel"));
		Assert.Null(Answer(() => io.NewFile(box, "", true), "Yes", "Cancel"));
	}

	[Fact]
	public void QuitStaysOnlyWhenCancelled()
	{
		string a = Script("a.ose", "old");
		// Changed but empty text with no name closes without any dialog.
		Assert.False(Answer(() => io.quit(box, "", true)));
		box.Text = "new";
		Assert.False(Answer(() => io.quit(box, a, false)));
		Assert.True(Answer(() => io.quit(box, a, true), "Cancel"));
		Assert.False(Answer(() => io.quit(box, a, true), "No"));
		Assert.Equal("old", File.ReadAllText(a));
		Assert.False(Answer(() => io.quit(box, a, true), "Yes"));
		Assert.Equal("new", File.ReadAllText(a));
		Assert.True(Answer(() => io.quit(box, "", true), "Yes", "Cancel"));
	}
}
