/*
 * Provides a base Windows Forms window that tracks two flags (unsaved changes and whether its data
 * source is initialized) and exposes empty virtual hooks for subclasses to fill in. On activation
 * it registers itself as the context's active form, applies security, listens for security
 * changes, refreshes MDI tools, title and toolbar, then updates the status bar and form state.
 * Deactivation stops listening and restores the MDI title.
 */
using System;
using System.Windows.Forms;
using Zenvatec.Security;
using Zenvatec.Properties;

namespace Zenvatec.Forms
{
	public class TapWatchFormBase : Form
	{
		bool _dataSourceInitialized;
		bool _dirty;

		internal TapWatchFormBase()
		{
			this.InitializeComponent();
		}

		internal bool IsDataSourceInitialized
		{
			get { return _dataSourceInitialized; }
			private set { _dataSourceInitialized = value; }
		}

		internal bool IsDirty
		{
			get { return _dirty; }
			private set { _dirty = value; }
		}

		internal virtual string MdiFormTitle
		{
			get
			{
				return Resources.ApplicationTitleCaption;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The base paint runs through the main form's BeginInvokeIfRequired; if it throws, the
			// message is traced and Invalidate requests another paint.
			Context.MainForm.BeginInvokeIfRequired(() =>
			{
				try { base.OnPaint(e); }
				catch (Exception x)
				{
					Utility.TraceInformation("TapWatchFormBase.OnPaint():" + x.Message);
					this.Invalidate();
				}
			});
		}

		protected void Form_Deactivated(object sender, EventArgs e)
		{
			Context.SetStatisticsMessage(string.Empty);
		}

		internal virtual void FetchData()
		{
		}

		public Main MdiParent
		{
			get
			{
				// Returns null without an MDI parent; a parent that is not a Main makes the cast
				// throw InvalidCastException.
				if (base.MdiParent != null)
					return (Main)base.MdiParent;
				else
					return null;
			}

			set
			{
				base.MdiParent = value;
			}
		}

		internal void GridFiltersCleared()
		{
			this.UpdateStatusBar();
		}

		internal virtual void InitializeToolbar()
		{
		}

		internal void MarkClean()
		{
			this.IsDirty = false;
		}

		internal void MarkDataSourceInitialized()
		{
			this.IsDataSourceInitialized = true;
		}

		internal void MarkDataSourceUninitialized()
		{
			this.IsDataSourceInitialized = false;
		}

		internal void MarkDirty()
		{
			this.IsDirty = true;
		}

		public virtual void SecureForm()
		{
		}

		internal virtual void UpdateData()
		{
		}

		internal virtual void UpdateFormState()
		{
		}

		internal virtual void UpdateStatusBar()
		{
		}

		internal void ValueChanged()
		{
			// Marking dirty first lets an UpdateFormState override already see IsDirty as true.
			this.MarkDirty();
			this.UpdateFormState();
		}

		void Form_Activated(object sender, EventArgs e)
		{
			Context.ActiveForm = this;

			this.SecureForm();

			if (!Context.InitializingSiteForms)
			{
				// Form_Deactivate removes this handler, so SecureForm reruns on security changes
				// only while this form is active.
				SecurityClient.SecurityContextChanged += SecurityClient_SecurityContextChanged;
			}

			if (this.MdiParent != null)
			{
				// Configure the active toolbar and refersh the user tools with each form activation.
				if (!Context.InitializingSiteForms)
				{
					Context.MainForm.InitializeTools();
					this.MdiParent.Text = this.MdiFormTitle;
				}
				// Runs even during site form initialization, which only skips the tool refresh and
				// title change.
				this.InitializeToolbar();
			}

			this.UpdateStatusBar();
			this.UpdateFormState();
		}

		void Form_Deactivate(object sender, EventArgs e)
		{
			SecurityClient.SecurityContextChanged -= SecurityClient_SecurityContextChanged;
			if (this.MdiParent != null)
			{
				if (!Context.InitializingSiteForms)
				{
					this.MdiParent.Text = Resources.ApplicationTitleCaption;
				}
			}
		}

		void SecurityClient_SecurityContextChanged(object sender, EventArgs e)
		{
			SecureForm();
		}

		/// <summary>
		/// Wires Activated and Deactivate; without these handlers none of the activation logic
		/// runs.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// TapWatchFormBase
			this.Activated += new System.EventHandler(this.Form_Activated);
			this.Deactivate += new System.EventHandler(this.Form_Deactivate);
			this.ResumeLayout(false);
		}
	}
}
