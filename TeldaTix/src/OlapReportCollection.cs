/*
 * Holds OlapReport objects that can be looked up by index or by name, and uses the CollectionBase
 * hooks to keep report names unique. Before an insert or replacement, the name check gives an
 * unnamed report a generated name or throws on a duplicate. After an insert, replace, remove or
 * clear completes, the owning OlapManager, if one was given, is told through OnOlapReportsChanged.
 * Add, Insert, Remove and the indexer setter all go through List, which is what makes these hooks
 * run.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;

namespace TeldaTix
{
	/// <summary>
	/// Strongly typed collection of OlapReport objects
	/// </summary>
	public class OlapReportCollection : System.Collections.CollectionBase
	{
		#region Fields

		/// <summary>
		/// Instance of the manager 
		/// </summary>
		private OlapManager _olapManager;

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Private constructor not used
		/// </summary>
		private OlapReportCollection(){}

		/// <summary>
		/// Public Constructor
		/// </summary>
		public OlapReportCollection( OlapManager olapManager )
		{
			// May be null, as the private constructor leaves it; each completion hook checks for
			// null before notifying.
			_olapManager = olapManager;
		}

		#endregion // Constructors
		

		#region Indexers

		/// <summary>
		/// Gets OlapReport by index or by name
		/// </summary>
        [Description("Gets OlapReport by index or by name.")]
		public OlapReport this[ object name ]
		{
			get
			{
				// An int key goes straight to List; a string key scans for the first report with
				// that exact name. Any other key type, even a long, throws.
				if( name is int )
				{
					return (OlapReport)(this.List[ (int)name ]);
				}
				else if( name is string )
				{
					foreach( OlapReport report in this.InnerList )
					{
						if( report.Name == (string)name )
						{
							return report;
						}
					}
					throw new System.InvalidOperationException( "OlapReport with name '" + (string)name + "' not found." );
				}
				else
				{
					throw new System.InvalidOperationException( "Search key must be provided as an integer index, to find report in an array, or as a string, to find report by name." );
				}
			}
			set
			{
				if( name is int )
				{
					this.List[ (int)name ] = value;
				}
				else if( name is string )
				{
					// i follows the foreach position, so the matching slot can be replaced through
					// List, which runs OnSet and OnSetComplete for the name check and the manager
					// notification.
					int i=0;
					foreach( OlapReport report in this.InnerList )
					{
						if( report.Name == (string)name )
						{
							this.List[i] = value;
							return;
						}
						++i;
					}
					throw new System.InvalidOperationException( "OlapReport with name '" + (string)name + "' not found." );
				}
				else
				{
					throw new System.InvalidOperationException( "Search key must be provided as an integer index, to find report in an array, or as a string, to find report by name." );
				}
			}
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Remove report from the collection
		/// </summary>
		/// <param name="olapReport">OlapReport object</param>
		public void Remove( OlapReport olapReport )
		{
			this.List.Remove( olapReport );
		}

		/// <summary>
		/// Add an OlapReport object to the collection
		/// </summary>
		/// <param name="olapReport">OlapReport object</param>
		/// <returns>OlapReport object index</returns>
		public int Add( OlapReport olapReport )
		{
			return( this.List.Add( olapReport ) );
		}

		/// <summary>
		/// Insert OlapReport into collection
		/// </summary>
		/// <param name="index">Report position</param>
		/// <param name="olapReport">OlapReport object</param>
		public void Insert( int index, OlapReport olapReport )
		{
			this.List.Insert( index, olapReport );
		}

        /// <summary>
        /// Passes -1 because the new report has no slot yet, so a name match with any existing
        /// report counts as a duplicate; throwing here, before base.OnInsert, keeps the report out
        /// of the list.
        /// </summary>
        protected override void OnInsert( int index, object value )
        {
            OnCheckForValidName( value as OlapReport, -1 );

            base.OnInsert( index, value );
        }

        protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);

            if( this._olapManager != null )
			{
				this._olapManager.OnOlapReportsChanged();
			}
		}

        /// <summary>
        /// Passes the target index so the report being replaced is not counted as a duplicate;
        /// replacing slot 2 with a report of the same name as the old one is allowed.
        /// </summary>
        protected override void OnSet(int index, object oldValue, object newValue)
        {
            OnCheckForValidName(newValue as OlapReport, index);

            base.OnSet(index, oldValue, newValue);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);

            if (this._olapManager != null)
            {
                this._olapManager.OnOlapReportsChanged();
            }
        }

        protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);

			if( this._olapManager != null )
			{
				this._olapManager.OnOlapReportsChanged();
			}
		}

        protected override void OnClearComplete()
		{
			base.OnClearComplete ();

			if( this._olapManager != null )
			{
                this._olapManager.OnOlapReportsChanged();
			}
		}

        /// <summary>
        /// Check report for name validity
        /// </summary>
        /// <param name="report">report object</param>
        /// <param name="currentPosition">Current list position</param>
        private void OnCheckForValidName( OlapReport report, int currentPosition )
        {
            // value as OlapReport gives null when the value is not an OlapReport, and then no name
            // check is done.
            if( report != null )
            {
                // A new OlapReport starts with an empty name, so adding one without naming it
                // renames the passed object itself rather than a copy.
                if( report.Name.Length == 0 )
                {
                    // Assign new unique name
                    report.Name = GetUniqueName();
                }
                else
                {
                    // Check for reports with the same name
                    for( int i=0;i<this.InnerList.Count;i++ )
                    {
                        OlapReport reportTemp = ((OlapReport)(this.InnerList[i]));
                        if( reportTemp.Name == report.Name && i != currentPosition )
                        {
                            throw new System.InvalidOperationException( "Report with name '" + report.Name + "' already exists." );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns unique report name
        /// </summary>
        private string GetUniqueName()
        {
            string name = string.Empty;
            bool nameIsUnique = false;

            // Tries Report1, Report2 and so on, and stops at the first name no report holds; with
            // Report1 and Report2 present the result is Report3.
            for( int i=1; !nameIsUnique && i < 10000; ++i )
            {
                name = "Report" + i.ToString();
                nameIsUnique = true;

                // Verify that no report has same name
                foreach( OlapReport report in this.InnerList )
                {
                    if( report.Name == name )
                    {
                        nameIsUnique = false;
                        break;
                    }
                }
            }

            return name;
        }

		/// <summary>
		/// Finds report by name
		/// </summary>
		/// <param name="reportName">Report name</param>
		/// <returns>OlapReport object</returns>
		public OlapReport FindByName(string reportName)
		{
			// Unlike the string indexer, a missing name yields null instead of an exception.
			foreach( OlapReport report in this.List)
			{
				if( report.Name == reportName )
					return report;
			}
			return null;
		}

		#endregion // Methods
	}
}
