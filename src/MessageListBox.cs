namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// Summary description for MessageListBox.
	/// </summary>
	public class MessageListBox:System.Windows.Forms.UserControl
	{
		/// <summary>
		/// mDataSource holds the reference to the IList that generates
		/// our data.  It's recomended that it subclass IBindingList
		/// </summary>
		private System.Collections.IList mDataSource;

		/// <summary>
		/// delegate attached to the IBindingList data source
		/// </summary>
		private System.ComponentModel.ListChangedEventHandler mListChangedDelegate;

		public System.Windows.Forms.ListView mListView;
		private System.Windows.Forms.ColumnHeader Message;

		/// <summary>
		/// whether error messages are highlighted
		/// </summary>
		private bool mHighlightErrors = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// If highlightError is true, the MessageListBox will highlight error
		/// messages (as specified in the DataClad MessageQueue objects loaded into
		/// it) in red.  Otherwise, it will not call special attention to individual
		/// messages
		/// </summary>
		/// <param name="highlightErrors">
		/// If highlightError is true, the MessageListBox will highlight error
		/// messages (as specified in the DataClad MessageQueue objects loaded into
		/// it) in red.  Otherwise, it will not call special attention to individual
		/// messages
		/// </param>
		public MessageListBox( bool highlightErrors ) : base()
		{
			InitializeComponent();

			// refererence to our delegate - we create it once so that we can attach
			// and detach it to lists without reference our reference to the every
			// time we want to use it
			mListChangedDelegate = new System.ComponentModel.ListChangedEventHandler( this.ilist_ListChanged );
			// Highlighting is fixed for the control's lifetime. It is applied only when each row
			// is created, so rows never change color afterwards.
			mHighlightErrors = highlightErrors;
		}

		/// <summary>
		/// DataSource property
		/// 
		/// Data we want to use to generate the output
		/// </summary>
		/// <value>
		/// Gets/Sets Data we want to use to generate the output.
		/// The Data Source MUST subclass IList.
		/// </value>
		public object DataSource
		{
			get 
			{ 
				if( IsDisposed )
					throw new System.ObjectDisposedException( "Object Disposed" );

				return GetDataSource();
			}

			set
			{
				if( IsDisposed )
					throw new System.ObjectDisposedException( "Object Disposed" );

				// A value that is not an IList is stored as null: the view is emptied and no
				// ListChanged handler is attached.
				SetDataSource( value );
			}
		}


		/// <summary>
		/// Gets the data source.
		/// </summary>
		/// <returns></returns>
		private object GetDataSource( )
		{
			return mDataSource;
		}

		/// <summary>
		/// Same comment as the DataSource Property - I just put it here 
		/// so that if you didn't want to use the DataSource property,
		/// you could write a full custom DataBinding object to do it
		/// if you wanted to.
		/// </summary>
		/// <param name="source">
		/// source for the DataSource inside the control
		/// </param>
		private void SetDataSource( object source )
		{
			// Failures while binding are logged and not rethrown, so setting DataSource never
			// throws except for the disposed check.
			try
			{
				// The same lock is taken by InsertString and ilist_ListChanged, so a rebuild
				// cannot interleave with single-row edits. The Monitor lock is re-entrant, which
				// lets the Reset case call back into this method while already holding it.
				lock( this )
				{
					// detach the object from our delegate if we need to
					DetachDelegate();
					
					// cast the object to an IList
					mDataSource = source as System.Collections.IList;
					
					// start the update for the ListBox
					mListView.BeginUpdate();
					
					// clear out the items in the ListBox
					if ( mListView.Items != null ) 
						mListView.Items.Clear();
					
					// if we have a datasource
					if ( mDataSource != null ) 
					{
						// lock it
						lock( mDataSource.SyncRoot ) 
						{
							// iterate over it...
							foreach ( object item in mDataSource ) 
								// and create each item
								mListView.Items.Add( CreateItem((Galvilix.DataClad.QueueElement)item ));
						}
					}
					
					// end the update on the contro
					mListView.EndUpdate();
					
					// cast the source to an IBindingList
					if ( source is System.ComponentModel.IBindingList ) 
					{
						// cast it
						System.ComponentModel.IBindingList list = source as System.ComponentModel.IBindingList;
						
						// and attach our delegate
						list.ListChanged += mListChangedDelegate;
					}
				}
			}
			catch( System.ArgumentOutOfRangeException e )
			{
				Galvilix.Utility.DBG.ERROR( e.ToString() );
			}
			catch( System.Exception e )
			{
				Galvilix.Utility.DBG.ERROR( e.ToString() );
			}
		}


		/// <summary>
		/// InsertString
		/// </summary>
		/// <param name="index"></param>
		/// <param name="s"></param>
		/// <param name="isError"></param>
		public void InsertString( int index, string s, bool isError )
		{
			if( IsDisposed )
				throw new System.ObjectDisposedException( "MessageListBox" );

			lock( this )
			{
				System.Windows.Forms.ListViewItem newItem = 
					new System.Windows.Forms.ListViewItem( s );

				// note, by setting the Tag to null, we can always distinguish
				// between inserted strings and display objects.
				newItem.Tag = null;

				// error coloration
				if ( isError && mHighlightErrors )
					newItem.ForeColor = System.Drawing.Color.Firebrick;

				// The index must lie between 0 and Items.Count. This call is not wrapped in a
				// catch, so an out-of-range index reaches the caller.
				mListView.Items.Insert( index, newItem );
			}
		}



		/// <summary>
		/// CreateItem creates a listboxitem given the string display from 
		/// a QueueElement
		/// </summary>
		/// <param name="e">
		/// The element to create the ListBoxItem from
		/// </param>
		/// <returns>
		/// Returns a listboxitem created from the display element of the 
		/// qi element
		/// </returns>
		private System.Windows.Forms.ListViewItem CreateItem( Galvilix.DataClad.QueueElement e )
		{
			// The row text is taken once from ToString. Later changes to the element do not update
			// it.
			System.Windows.Forms.ListViewItem item = 
				new System.Windows.Forms.ListViewItem( e.ToString() );

			// keep the tag to the QueueElement to keep us from having to access
			// the real backing store to figure this out
			item.Tag = e;

			// error coloration
			if ( e.IsError() && mHighlightErrors )
				item.ForeColor = System.Drawing.Color.Firebrick;

			return item;
		}


		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// The guard makes repeated Dispose calls do nothing.
			if ( !this.IsDisposed )
			{
				try{
					if( disposing )
					{
						lock( this ) 
						{
							if(components != null)
								components.Dispose();

							// Unhooks before dropping the reference, so the source list no longer
							// holds this control through its event.
							DetachDelegate();
							mDataSource = null;
						}
					}
				}
				catch( System.Exception e )
				{
					Galvilix.Utility.DBG.ERROR( e.ToString() );
				}
				base.Dispose( disposing );
			}
		}


		/// <summary>
		/// DetachDelegate detaches our deleagate from any of our IBindingList
		/// objects
		/// </summary>
		private void DetachDelegate()
		{
			// cast the current mDataSource to an IBindingList.  If it isn't already
			// an IBindingList, it just wont be cast and should do nothing
			// if it is an IBindingList, and we have a delegate, then detatch it
			System.ComponentModel.IBindingList bindingList = 
				mDataSource as System.ComponentModel.IBindingList;
			if ( bindingList != null && mListChangedDelegate != null )
				// this will un-hook the delegate from this object's reference list
				bindingList.ListChanged -= mListChangedDelegate;
		}


		#region Component Designer generated code
		/// <summary>
		/// Mark Component Designer generated code
		/// Required method for Designer support 
		/// - do not modify
		/// the contents of this method with the code editor
		/// </summary>
		private void InitializeComponent()
		{
			this.mListView = new System.Windows.Forms.ListView();
			this.Message = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();

			// 
			// mListView
			// 
			this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.Message});
			this.mListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mListView.FullRowSelect = true;
			this.mListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.mListView.Location = new System.Drawing.Point(0, 0);
			this.mListView.Name = "mListView";
			this.mListView.Size = new System.Drawing.Size(552, 136);
			this.mListView.TabIndex = 0;
			this.mListView.View = System.Windows.Forms.View.Details;
		  


			// 
			// Message
			// 
			this.Message.Width = 2000;

			// 
			// MessageListBox
			// 
			this.Controls.Add(this.mListView);
			this.Name = "MessageListBox";
			this.Size = new System.Drawing.Size(552, 136);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// ilist_ListChanged is our delegate that gets called when the list we are
		/// following changes.  We can use the ListChanged event args to update our own
		/// data if we want to as well (strings etc).
		/// </summary>
		/// <param name="sender">
		/// sender - the list changed
		/// </param>
		/// <param name="e">
		/// e - our list changed event args
		/// </param>
		private void ilist_ListChanged( object sender, System.ComponentModel.ListChangedEventArgs e )
		{
			lock( this )
			{
				// Other change kinds, such as ItemChanged and ItemMoved, are ignored. An edited
				// element keeps its old text until the next Reset.
				switch( e.ListChangedType )
				{
					case System.ComponentModel.ListChangedType.ItemAdded:
						// The item must already be in the source at NewIndex when the event fires.
						// Rows stay index-aligned with the source only because every add and
						// delete is mirrored here.
						mListView.Items.Insert( e.NewIndex, 
							CreateItem( (Galvilix.DataClad.QueueElement)mDataSource[e.NewIndex] ) );
						break;
                    
					case System.ComponentModel.ListChangedType.ItemDeleted:
						// For deletions, IBindingList reports the removed position in NewIndex.
						mListView.Items.RemoveAt( e.NewIndex );
						break;
                    
					case System.ComponentModel.ListChangedType.Reset:
						// Rebuilds every row. SetDataSource detaches before it attaches, so the
						// handler stays subscribed exactly once.
						SetDataSource( mDataSource );
						break;
				}
			}
		}
	}
}
