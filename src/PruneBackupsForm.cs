/*
 * Loads every stored file of one plan from its SQLite manifest into a checkbox ListView when
 * constructed, so the manifest is read once per dialog. Each row keeps its FileInstance in Tag.
 * After OK, SelectedInstances turns the checked rows back into FileInstance objects. OK is refused
 * while nothing is checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	/// <summary>Lists the files stored for a plan (from its manifest) with check boxes; OK hands the checked ones on.</summary>
	public class PruneBackupsForm : Form
	{
		/// <summary>
		/// Strings are looked up by key from the executing assembly each time one is shown.
		/// </summary>
		private ResourceManager resourcesFormStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
		private ListView mListView = new ListView();

		public PruneBackupsForm(IMessageSinkController controller)
		{
			// The controller supplies both the window title and the plan id that locates the
			// manifest.
			Text = controller.GetName();
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			ClientSize = new Size(520, 340);
			Label warning = new Label();
			warning.SetBounds(12, 8, 496, 32);
			warning.Text = resourcesFormStrings.GetString("PurgeWarningMsg.Text");
			mListView.SetBounds(12, 44, 496, 246);
			// The window keeps its default sizable border, so anchoring on all sides lets the list
			// grow with it while the buttons stay at the bottom-right corner.
			mListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			mListView.View = View.Details;
			mListView.CheckBoxes = true;
			mListView.FullRowSelect = true;
			mListView.Columns.Add(resourcesFormStrings.GetString("File.Text"), 480);
			// The manifest lies in the plan's folder under instances/, named by the plan's id (as the restore screen finds it).
			string manifestPath = Path.Combine(Path.Combine(ConfigManager.Instance.InstanceDir, controller.GetMessageSinkId().ToString().ToUpper()), "manifest.db3");
			// GetManifest receives the path, the "sqlite" kind and false; rows appear in the order
			// EnumStoredInstances yields them, and an empty manifest leaves the list empty.
			foreach (FileInstance instance in SqlManifestFactory.Instance.GetManifest(manifestPath, "sqlite", false).EnumStoredInstances())
			{
				ListViewItem item = new ListViewItem(instance.Name);
				// Tag holds the manifest entry itself, which SelectedInstances casts back.
				item.Tag = instance;
				mListView.Items.Add(item);
			}
			Button ok = new Button();
			ok.SetBounds(348, 302, 75, 26);
			ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			ok.Text = resourcesFormStrings.GetString("OK.Text");
			// OK has no DialogResult of its own; its click handler sets one only after checking
			// the selection.
			ok.Click += new EventHandler(mOkButton_Click);
			Button cancel = new Button();
			cancel.SetBounds(433, 302, 75, 26);
			cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancel.Text = resourcesFormStrings.GetString("Cancel.Text");
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { warning, mListView, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// The result follows the list's display order; with nothing checked it is an empty array,
		/// never null.
		/// </summary>
		public FileInstance[] SelectedInstances
		{
			get
			{
				List<FileInstance> selected = new List<FileInstance>();
				foreach (ListViewItem item in mListView.CheckedItems)
					selected.Add((FileInstance)item.Tag);
				return selected.ToArray();
			}
		}

		private void mOkButton_Click(object sender, EventArgs e)
		{
			// With nothing checked, an information box appears and the dialog stays open.
			if (mListView.CheckedItems.Count == 0)
			{
				MessageBox.Show(this, resourcesFormStrings.GetString("NoPurgeItemsSelectedMsg.Text"), resourcesFormStrings.GetString("NoPurgeItemsSelectedCaption.Text"), MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
