/*
 * Loads and saves a RichTextBox's contents as plain text through one open dialog and one save
 * dialog, both limited to .ose and .osc files. The same two dialog instances are reused on every
 * call. Callers pass in the current file name and a changed flag, and get back a file name or a
 * signal value; an empty name means the text has no file yet. Open and NewFile first ask whether
 * to save unsaved text, then either go through Save or write straight to the known file.
 */
using System.Windows.Forms;
using System.IO;

namespace IO
{
	public class IO
	{
		private OpenFileDialog myFileDialog;
		private SaveFileDialog mySaveDialog;

		public IO()
		{
			myFileDialog = new OpenFileDialog();
			myFileDialog.AddExtension = true;
			myFileDialog.Filter = "Olly Script Editor(*.ose)|*.ose|Olly Script(*.osc)|*.osc";
			myFileDialog.DefaultExt = ".ose";
			myFileDialog.CheckPathExists = true;
			myFileDialog.Multiselect = false;
			myFileDialog.Title = "Open Script File";
			myFileDialog.ValidateNames = true;

			mySaveDialog = new SaveFileDialog();
			mySaveDialog.AddExtension = true;
			mySaveDialog.Filter = "Olly Script Editor(*.ose)|*.ose|Olly Script(*.osc)|*.osc";
			mySaveDialog.DefaultExt = ".ose";
			mySaveDialog.OverwritePrompt = true;
			mySaveDialog.ValidateNames = true;
			mySaveDialog.Title = "Save Script file";
			mySaveDialog.CheckPathExists = true;
			mySaveDialog.Title = "Save file";
		}


		public string Open(RichTextBox txtBox, string filename, bool changed)
		{
			string fName = filename;
			if (fName == "")
				fName = "untitled.ose";

			if(changed)
			{
            
				// Yes saves first, No discards the edits, and Cancel returns the current name with
				// nothing loaded.
				switch(MessageBox.Show("The text in " + fName + " has been changed " + "\nDo you want to save?","saving",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Exclamation))
				{
					case DialogResult.Yes :
							if(filename == "")
							{
								// An untitled buffer goes through the save dialog; if that dialog
								// is cancelled, Save returns the empty name and Open stops without
								// showing the open dialog.
								if(Save(txtBox, filename, changed) == "")
									return filename;
								return  LoadFile(txtBox, filename, changed);
							}
							else
							{
								// A known file is overwritten in place with no dialog before the
								// open dialog appears.
								txtBox.SaveFile(filename,RichTextBoxStreamType.PlainText);
								filename =  LoadFile(txtBox, filename, changed);
								break;
							}
					case DialogResult.No :
						filename =  LoadFile(txtBox, filename, changed);
						break;
					case DialogResult.Cancel :
						break;
				}
				return filename;
			}
			else
			{
				return LoadFile(txtBox, filename, changed);
			}
		}

		public string Save(RichTextBox txtBox, string filename, bool changed)
		{
			if( filename == "" )
			{
				// If this dialog is cancelled, the name stays empty, so an empty return tells
				// callers that nothing was saved.
				switch(mySaveDialog.ShowDialog())
				{
					case DialogResult.OK :
						filename = mySaveDialog.FileName;
						txtBox.SaveFile(filename,RichTextBoxStreamType.PlainText);
						break;
					case DialogResult.Cancel :
						break;
				}
				return filename;
			}
			else
			{ 
				txtBox.SaveFile(filename,RichTextBoxStreamType.PlainText);
				return filename;
			}
		}

		private string LoadFile(RichTextBox txtBox, string filename, bool changed)//used by open
		{
			// OK loads the chosen path and returns it, Cancel returns null, and any other result
			// returns the passed name unchanged.
			switch(myFileDialog.ShowDialog())
			{
				case DialogResult.OK :
					filename = myFileDialog.FileName;
					txtBox.LoadFile(filename,RichTextBoxStreamType.PlainText);
					break;
				case DialogResult.Cancel :
					return null;
				default :
					return filename;
			}
			changed = false;
			return filename;
		}

		public string SaveAs(RichTextBox txtBox, string filename, bool changed)
		{
			// The dialog is always shown, even when a name is known; Cancel returns the passed
			// name, so the caller keeps its current file.
			switch(mySaveDialog.ShowDialog())
			{
				case DialogResult.OK :
					filename = mySaveDialog.FileName;
					txtBox.SaveFile(filename,RichTextBoxStreamType.PlainText);
					break;
				case DialogResult.Cancel :
					break;
			}
			return filename;
		}

		/// <summary>
		/// A true result means do not exit: the user pressed Cancel, or chose Yes and then
		/// cancelled the save dialog.
		/// </summary>
		public bool quit(RichTextBox txtBox, string filename, bool changed)
		{
			if(changed)//if changed is true 
				if(filename =="" && txtBox.Text == "")//and if filename == nothing and if the textbox is nothing ""/empty
					return false;
				else
				{
                    switch(MessageBox.Show("file content has been changed"+"\nDo you want to save?","Save?",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Exclamation))
					{
                       
						case DialogResult.Yes://yes do both save and exit
							if(Save(txtBox, filename, changed) == "") //Save file content
								return true;
							break;
						case DialogResult.No://no so quit 
							break;
						case DialogResult.Cancel://cancel go back to program
							return true;
					}
					return false;
				}
			else
				return false;
		}

		/// <summary>
		/// Returns null to abort, or "" to go ahead with a fresh untitled document; it never clears
		/// the text box itself.
		/// </summary>
		public string NewFile(RichTextBox txtBox, string filename, bool changed)
		{
			string fName = filename;
			if (fName == "")
				fName = "untitled";

			if(changed)
			{
				DialogResult result = MessageBox.Show("The text in " + fName + " has been changed " + "\nDo you want to save?","saving",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Exclamation);
				
				if (result == DialogResult.Cancel)
					return null;
                    if (result == DialogResult.Yes)
                    {
						if(filename == "")
						{
						if(Save(txtBox, filename, changed) == "")
							return null;
						// The saved path is dropped, because the new document starts with no file
						// name.
						return "";
						}
						else
						{
						txtBox.SaveFile(filename,RichTextBoxStreamType.PlainText);
						}                    
                    }
				
			}
			
			return "";
		} 
	}
}
