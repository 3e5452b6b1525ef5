/*
 * Drives a wizard for changing the contractor licenses linked to a building application, and also
 * holds several pages that only set their header titles. InitView loads the application by key and
 * opens the applicant grid page. Next stores the chosen applicant and moves to the edit page. Add
 * opens a license popup for that applicant's contact, and the popup's close callback links the
 * picked license, rebuilds the edit grid and advances the application state. Delete unlinks one
 * license. Handlers share the application component kept in CompList and two state values: a page
 * navigation stack and the selected applicant key. SetDefaultValues creates both.
 */
using System;
using System.Collections;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.CDR.Building
{
	/// <summary>
	/// Keeps the application as a CompList component and keeps navigation and applicant selection
	/// as state values, so handlers run on later requests see the same data.
	/// </summary>
	public class BldgChangeContractorLicenseApplet : ChildVisualApplet
	{
		#region private const

		/// <summary>
		/// ID under which the building application component is stored in CompList and fetched by
		/// every handler.
		/// </summary>
		private const string m_APBLDG = "BuildingApplication";
		/// <summary>
		/// State key for the Stack of page file names that Previous navigation pops.
		/// </summary>
		private const string m_PAGENAV = "PageNav";
		/// <summary>
		/// State key for the selected applicant key; the same text is the Bind name of the
		/// applicant column matched in the applicant grid.
		/// </summary>
		private const string m_ApplicantKey = "ApplicantKey";

	    #endregion

		#region Constructors

		public BldgChangeContractorLicenseApplet()
		{
		}

		#endregion

		#region Overrided parent class method, virtual function or some common method

		/// <summary>
		/// Runs the base cleanup first, then drops this applet's navigation and applicant values,
		/// plus "parentPage".
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			this.ClearStateValue(m_PAGENAV);
			this.ClearStateValue(m_ApplicantKey);
			this.ClearStateValue("parentPage");
		}
		
		/// <summary>
		/// Seeds state with an empty navigation stack and applicant key 1, runs the base defaults,
		/// then leaves CompList with one new BuildingApplication component for the current user.
		/// Exceptions go to an error box and the method returns res, which is still Success if the
		/// failure came before the base call.
		/// </summary>
		protected override Core.Result SetDefaultValues()
		{
			Result res = Result.Success;

			try
			{
				Stack pageNav = new Stack();
				if ( pageNav != null )
					SaveStateValue(m_PAGENAV, pageNav);

				// Handlers treat applicant keys of 1 or less as no selection, because each of them
				// checks for > 1 before loading.
				SaveStateValue(m_ApplicantKey, 1);
		
				res = base.SetDefaultValues();
				
				// Clearing before Add leaves a single entry under m_APBLDG when defaults are set
				// again.
				if (CompList != null)
					CompList.Clear();

				CompList.Add(NewComponent("Welririx.CDR.Building.BuildingApplication", Context.CurrentUser), m_APBLDG);
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}

		/// <summary>
		/// Reloads the application only when its key is above 1. It then sets the edit grid's add
		/// and delete rights from two access paths each: one built from the application type and
		/// one from the status code. For example, a type of "Residential" gives
		/// "CDR/Building/Application Types/Residential/Application/View Application/Action
		/// Menu/Change Associated Licenses/Add".
		/// </summary>
		protected override Result InitialLoad()
		{
			Result res = Result.Success;

			// Results are combined with +, so a base failure stays in res and the rest is skipped.
			res = res + base.InitialLoad();

			if (res.IsSuccess)
			{
				IBuildingApplication applBldg = (IBuildingApplication)CompList.GetByID(m_APBLDG);
				if (applBldg != null && applBldg.BuildingApplicationKey > 1)
				{
					res = applBldg.LoadByKey();
				}

				// When the grid is not found on the current page, its rights are left as they are.
				Grid grid = (Grid)FindControl(GetDecoratedName("GDBldgContractorLicenseGridEdit0"));

				if (grid != null)
				{
					string appType = applBldg.ApplicationType.ApplicationType;
					grid.CanAdd = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + appType + "/Application/View Application/Action Menu/Change Associated Licenses/Add",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/Add/Status/" + applBldg.BuildingApplicationStatus.Code);
					grid.CanDelete  = CurrentUser.HaveAccRight("CDR/Building/Application Types/" + appType + "/Application/View Application/Action Menu/Change Associated Licenses/Delete",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/Delete/Status/" + applBldg.BuildingApplicationStatus.Code);
				}
			}
			
			return res;
		}

		//Initial function for the view from InitView of VisualApplet
		public override Result InitView(object objKey)
		{
			Result res = Result.Success;
			try
			{
				int key = (int)objKey;
				IBuildingApplication ap = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                ap.BuildingApplicationKey = key;
				res = ap.LoadByKey();

				if (res.IsSuccess)
				{
					res = OpenWindow(base.PagePath + "/BldgContractorLicenseGrid.aspx", 800, 636);
					AddCurrentPage("BldgContractorLicenseGrid.aspx");
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}


		#endregion

		#region Private Method

		/// <summary>
		/// Pushes the page onto the stored stack. It does nothing when the stack is gone, for
		/// example after the close handler has set it to null.
		/// </summary>
		private void AddCurrentPage(string sCurrentPageUrl)
		{
			Stack pageNav = (Stack)GetStateValue(m_PAGENAV);
			if (pageNav != null)
			{
				pageNav.Push(sCurrentPageUrl);
			}
		}

		/// <summary>
		/// Pops the current page and returns the one beneath it without removing it, so that page
		/// becomes current. For example, [Grid, GridEdit] becomes [Grid] and
		/// "BldgContractorLicenseGrid.aspx" is returned. It returns an empty string when there is
		/// no stack.
		/// </summary>
		private string GetPreviousPage()
		{
			string sPrevPage = "";

			Stack pageNav = (Stack)GetStateValue(m_PAGENAV);
			if (pageNav != null)
			{
				pageNav.Pop();
				sPrevPage = (string)pageNav.Peek();
			}
			return sPrevPage;
		}

		/// <summary>
		/// Reads the top entry without removing it.
		/// </summary>
		private string GetCurrentPage()
		{
			string sPrevPage = "";

			Stack pageNav = (Stack)GetStateValue(m_PAGENAV);
			if (pageNav != null)
			{
				sPrevPage = (string)pageNav.Peek();
			}
			return sPrevPage;
		}
		#endregion

		#region public method
		/// <summary>
		/// Closes the applet, passing the application key back only when a parent delegate exists
		/// and the key is above 1.
		/// </summary>
		public void OnContractorLicenseEditClose()
		{
			// The component is fetched before CompList is cleared, so its key can still be read
			// afterwards.
			IBuildingApplication applBldg = (IBuildingApplication)CompList.GetByID(m_APBLDG);
            CompList.Clear();
			SaveStateValue(m_PAGENAV, null);
			if(ParentDelegate != null && applBldg.BuildingApplicationKey > 1)
			{
				CloseView(applBldg.BuildingApplicationKey);
			}
			else
			{
				CloseView();
			}
		}

		/// <summary>
		/// An empty result means there is no navigation stack, and the view is left where it is.
		/// </summary>
		public void OnChangeContractorLicensePrevious()
		{
			string sPrevPage = "";
			string sPrevPageUrl = "";

			sPrevPage = GetPreviousPage();

			if(sPrevPage.Length>0)
			{
				sPrevPageUrl = base.PagePath + "/" + sPrevPage;
				base.SetViewPage(sPrevPageUrl);
			}
		}

		/// <summary>
		/// GetSelectedApplicant stores the selected applicant's key. Any result except NoDataFound
		/// moves to the edit page and records it, so Previous can come back to the grid.
		/// </summary>
		public Result OnChangeContractorLicenseNext()
		{
			Result res = Result.Success;
			res = GetSelectedApplicant();
			if (res.Code != Result.NoDataFound.Code)
			{
				SetViewPage(base.PagePath + "/BldgContractorLicenseGridEdit.aspx");
				AddCurrentPage("BldgContractorLicenseGridEdit.aspx");
			}
			
			return res;
		}

		/// <summary>
		/// Uses the applicant key saved in state, which must be an int. With a key above 1, it
		/// loads the applicant and opens the license popup for the contact's identity, with
		/// OnContractorLicensePopupClose as the callback. With a smaller key it shows a message and
		/// returns Success.
		/// </summary>
		public Result OnContractorLicenseAdd()
		{
			Result res = Result.Success;
			
			IApplicant applApplicant = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", null, CurrentUser);
			if (applApplicant != null)
			{
                applApplicant.ApplicantKey = (int)GetStateValue(m_ApplicantKey);
                if (applApplicant.ApplicantKey > 1)
                {
                    res = applApplicant.LoadByKey();

                    if (res.IsSuccess)
                    {
                        res = CallChildApplet("Welririx.Resources.ContactLicensePopupApplet", new EventDelegate(OnContractorLicensePopupClose),
                            applApplicant.Contact.Identity.IdentityKey);
                    }
                }
                else
                {
                    OpenMessageBox("There is no selected applicant.");
                }
            }
			
			return res;
		}

		/// <summary>
		/// Expects the popup's GridState as the first argument. For each selected row, the first
		/// ContractorsLicenseKey cell creates a license check tied to the application. The checks
		/// are then reloaded, the edit grid is rebuilt, and ProcessNextState runs only if all of
		/// that succeeded. res is reassigned at Add, so the returned result belongs to the last row
		/// that reached Add.
		/// </summary>
		public Result OnContractorLicensePopupClose(params object[] info)
		{
			Result res = Result.Success;


			if (info != null && info.Length > 0 && info[0] is GridState)
			{
				GridState gs = info[0] as GridState;
				if (gs != null)
				{
					if ( gs.SelectedRows.Count > 0 )					{
						foreach ( GridState.GridRow grRow in gs.SelectedRows )
						{
							foreach ( GridState.GridCell gc in grRow.Cells )
							{
								if ( gc.Column.ID != null && gc.Column.Bind.CompareTo("ContractorsLicense.ContractorsLicenseKey")==0 )
								{
									int conLicKey = int.Parse(gc.Value.ToString());
									// These breaks leave only the cell loop, so the remaining
									// selected rows are still processed.
									if (conLicKey <= 1)
										break;

									IBuildingApplication appBldg = (IBuildingApplication)CompList.GetByID(m_APBLDG);
                                    IApplicantLicenseCheck applicantLicenseCheck = (IApplicantLicenseCheck)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicantLicenseCheck", null, CurrentUser);
									
									if (applicantLicenseCheck == null || appBldg ==null)
										break;	// ERROR

                                    applicantLicenseCheck.RequiredContractorLicense.ContractorsLicenseKey = conLicKey;
									applicantLicenseCheck.BuildingApplication = appBldg;
									res = applicantLicenseCheck.Add();

									if (res.IsSuccess)
									{
										// Reloading first lets OnLicProfSelect see the new check
										// when it matches license keys.
										res = res + appBldg.ApplicantLicenseChecks.Load();
									}
									if (res.IsSuccess)
									{
										res = res + OnLicProfSelect();
									}
									if (!res.IsSuccess)
										break;
									res = res + appBldg.ProcessNextState();
									break;										
								}
							}
						}
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Acts only when the edit grid reports exactly one deleted key. That key is a
		/// ContractorsLicenseKey, because OnLicProfSelect keys each row by license. Only the first
		/// matching check is deleted. With no match, the method returns Success.
		/// </summary>
		public Result OnContractorLicenseDelete()
		{
			Result res = Result.Success;

			IBuildingApplication applBldg = (IBuildingApplication)CompList.GetByID(m_APBLDG);
			if (applBldg != null)
			{
				string gridName = "GDBldgContractorLicenseGridEdit0";
				GridState gs = (GridState)GetControlValue(gridName);
				if (gs != null)
				{
					ArrayList deleted = gs.DeletedKeys;
					if (deleted.Count == 1)			// should be one and only one deleted item
					{
						int apLicKey = int.Parse(deleted[0].ToString());
						foreach (IApplicantLicenseCheck apLicCheck in applBldg.ApplicantLicenseChecks)
						{
							if (apLicCheck.RequiredContractorLicense.ContractorsLicenseKey == apLicKey)
							{
								// Remove relation in appBldg
								res = apLicCheck.Delete();
								break;
							}
						}
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Rebuilds the edit grid for the applicant selected in the applicant grid. It loads that
		/// applicant, fetches the contact's contractor licenses, and adds a row for each license
		/// that is already among the application's checks. The grid therefore lists the licenses
		/// currently linked. If any grid or component is missing, nothing changes and Success is
		/// returned. Otherwise the edit grid is always refreshed at the end.
		/// </summary>
		public Result OnLicProfSelect()
		{
			Result res = Result.Success;

			GridState gsApplContLicGrid = (GridState)GetControlValueContaining("GDBldgContractorLicenseGrid0");		
			GridState gsApplContLicGridEdit = (GridState)GetControlValueContaining("GDBldgContractorLicenseGridEdit0");
			IApplicant appl = (IApplicant)ServerApplication.NewComponent("Welririx.CDR.Building.Applicant", null, CurrentUser);
			IBuildingApplication appBldg = (IBuildingApplication)CompList.GetByID(m_APBLDG);

			IContractorsLicenseCollection authLicenses = (IContractorsLicenseCollection)NewComponent("Welririx.Resources.ContractorsLicenseCollection");
			
			if (gsApplContLicGrid != null && gsApplContLicGridEdit != null && appl != null && appBldg != null && authLicenses != null)
			{
				gsApplContLicGridEdit.ClearData();
				if (gsApplContLicGrid.SelectedRows.Count > 0)		// if a row was selected
				{
					// The break below ends only the cell loop, so with several selected rows the
					// last one's key is kept.
					foreach (GridState.GridRow grRow in gsApplContLicGrid.SelectedRows)
					{
						foreach (GridState.GridCell gc in grRow.Cells)
						{
							if (gc.Column.ID != null && gc.Column.Bind==m_ApplicantKey)
							{
								appl.ApplicantKey = int.Parse(gc.Value.ToString());
								SaveStateValue(m_ApplicantKey, appl.ApplicantKey);
                                break;
							}
						}
					}
					// Any key of 1 or less is handled as no selection and resets the stored key to
					// 1.
					if (appl.ApplicantKey > 1)
					{
                        gsApplContLicGridEdit.ClearData();
                        res = appl.LoadByKey();
						// Both flags are checked, so a load that finds no record clears the grid
						// like a failure does.
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = res + appl.Contact.Identity.GetContractorsLicenses(ref authLicenses);
							if (res.IsSuccess)
							{
								foreach (IContractorsLicense authLic in authLicenses)
								{
									// Marks the license as already linked to the application; only
									// marked licenses get a row.
									bool getOut = false;
									foreach (IApplicantLicenseCheck alCheck in appBldg.ApplicantLicenseChecks)
									{
										if (alCheck.RequiredContractorLicense.ContractorsLicenseKey == authLic.ContractorsLicenseKey)
										{
											getOut = true;
											break;
										}
									}
									if(getOut)
									{
										// Add the new row
										string sRow = gsApplContLicGridEdit.AddRow(authLic.ContractorsLicenseKey.ToString());

										gsApplContLicGridEdit.SetCellData(sRow, "gcLicNumber", authLic.LicenseNumber.ToString());
										gsApplContLicGridEdit.SetCellData(sRow, "gcLicType", authLic.LicenseType.Code);
										gsApplContLicGridEdit.SetCellData(sRow, "gcLastName", authLic.Licensee.LastName);
										gsApplContLicGridEdit.SetCellData(sRow, "gcFirstName", authLic.Licensee.FirstName);
										gsApplContLicGridEdit.SetCellData(sRow, "gcExpire", authLic.ExpireDate.ToString());
										gsApplContLicGridEdit.SetCellData(sRow, "gcIsInactive", authLic.IsInactive ? "Yes" : "No");
										gsApplContLicGridEdit.SetCellData(sRow, "gcInactiveDate", authLic.InactiveDate.ToString());
										// Row key and this hidden column both hold the license
										// key, which is what OnContractorLicenseDelete compares.
										gsApplContLicGridEdit.SetCellData(sRow, "GDColLicenseCheckKey", authLic.ContractorsLicenseKey.ToString());
									}
								}
							}
						}
						else
						{
							gsApplContLicGridEdit.ClearData();		// Safety
                            SaveStateValue(m_ApplicantKey, 1);		// No selection has been done
						}
					}
					else
					{
						gsApplContLicGridEdit.ClearData();		// Safety test
                        SaveStateValue(m_ApplicantKey, 1);      // No selection has been done
					}
				}
				else
				{
					gsApplContLicGridEdit.ClearData();		// Safety test
                    SaveStateValue(m_ApplicantKey, 1);      // No selection has been done
				}
				// Runs on every branch once the components exist, so a cleared grid is shown as
				// empty.
				res = res + gsApplContLicGridEdit.Refresh(true);		// Make sure the selected data has been updated
			}
			
			return res;
		}

		#endregion

		/// <summary>
		/// Writes the key of every matching cell, so the last selected row wins. With no selection
		/// it shows a message, resets the key to 1 and returns NoDataFound, which keeps Next on the
		/// current page. A missing grid returns Success and leaves state unchanged.
		/// </summary>
		private Result GetSelectedApplicant()
		{
			Result res = Result.Success;

			string gridName = "GDBldgContractorLicenseGrid0";
			GridState gs = GetControlValue(gridName) as GridState;
			if ( gs != null )
			{
				if ( gs.SelectedRows.Count >0 )
				{
					foreach ( GridState.GridRow grRow in gs.SelectedRows )
					{
						foreach ( GridState.GridCell gc in grRow.Cells )
						{
							if ( gc.Column.ID!=null && gc.Column.Bind.CompareTo(m_ApplicantKey) == 0 )
							{
								int appKey = int.Parse(gc.Value.ToString());
								SaveStateValue(m_ApplicantKey, appKey);
                            }
						}
					}
				}
				else
				{
					OpenMessageBox("There is no selected applicant.");
                    SaveStateValue(m_ApplicantKey, 1);
					res = Result.NoDataFound;
				}
			}
			return res;
		}
	}

	/// <summary>
	/// Summary description for BldgChangeMultiAPInfo.
	/// </summary>
	public class BldgChangeMultiAPInfo : Page
	{
		/// <summary>
		/// In ASP.NET code-behind, protected fields whose names match control IDs in the markup are
		/// filled with those controls.
		/// </summary>
		protected EditBox WorkTypeEditBox;
		protected EditBox OccupancyTypeEditBox;
		protected EditBox SquareFtEditBox;
		protected EditBox PriorityEditBox;
		protected EditBox APNameEditBox;
		protected EditBox NoOfPlanEditBox;
		protected EditBox NoOfPgEditBox;
		protected EditBox ebTempCOODttm;
		protected EditBox ebExpires;
		protected EditBox DeclaredValEditBox;
		protected EditBox ebCalculatedVal;
		protected EditBox ebActualValuation;
		protected GroupBox GroupBox1;
		protected HTMLComments HTMLDescOfWork;
		protected GroupBox GroupBox2;
		protected GroupBox GroupBox3;
		protected NavigationBar NBBldgChangeMultiAPInfo;

		/// <summary>
		/// The title is also set in InitializeComponent, and set again here on Load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "Change Application Information";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is attached before
		/// the page loads.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			HeaderTitle = "Change Application Information";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}

	/// <summary>
	/// Summary description for BldgChangeMultiApplicant.
	/// </summary>
	public class BldgChangeMultiApplicant : Page
	{
		/// <summary>
		/// Control fields for the applicant change page, matched to the markup by ID.
		/// </summary>
		protected DropDownBox ddbApplicantType;
		protected EditBox ebCapacityType;
		protected CheckBox PrimaryApplCheckBox;
		protected EditBox ebEffectiveDate;
		protected EditBox ebExpireDate;
		protected UserControlContainer uccApplicantSwap;
		protected GroupBox GroupBox1;
		protected HTMLComments PropOwnerEditComments;
		protected GroupBox gbOtherApplicantComments;
		protected DropDownBox ddbChangeType;
		protected NavigationBar NBBldgChangeMultiApplicant;

		/// <summary>
		/// Sets the same title that InitializeComponent sets, once the page loads.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = "Change Applicants";
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{   
			HeaderTitle = "Change Applicants";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}

	/// <summary>
	/// Summary description for BldgChangeMultiStatusMilestone.
	/// </summary>
	public class BldgChangeMultiStatusMilestone : Page
	{
		/// <summary>
		/// Control fields for the status and milestone page, matched to the markup by ID.
		/// </summary>
		protected EditBox ebProcessStatus;
		protected GroupBox GroupBox1;
		protected HTMLComments HTMLStatusLogComments;
		protected GroupBox GroupBox2;
		protected GroupBox GroupBox3;
		protected EditBox ebApplicationState;
		protected NavigationBar NBBldgChangeMultiStatusMilestone;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			HeaderTitle = "Change Application Status/Milestone";
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Wires Page_Load through InitializeComponent before base initialization runs.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Change Application Status/Milestone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}

	/// <summary>
	/// Summary description for BldgChangeMultiStatusOnly.
	/// </summary>
	public class BldgChangeMultiStatusOnly : Page
	{
		/// <summary>
		/// Control fields for the status-only page; Label1 is a standard ASP.NET label, unlike the
		/// Welririx controls.
		/// </summary>
		protected DropDownBox ddbApplicationState;
		protected GroupBox GroupBox1;
		protected HTMLComments HTMLStatusLogComments;
		protected GroupBox GroupBox2;
		protected GroupBox GroupBox3;
		protected System.Web.UI.WebControls.Label Label1;
		protected NavigationBar NBBldgChangeMultiStatusOnly;

		/// <summary>
		/// Uses the same header title as the status and milestone page.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			HeaderTitle = "Change Application Status/Milestone";
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Change Application Status/Milestone";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}

	/// <summary>
	/// Summary description for BldgChangeSiteProperty.
	/// </summary>
	public class BldgChangeSiteProperty : Page
	{
		/// <summary>
		/// Control fields for the site and property page, including two Grid controls and an
		/// address control from the Property namespace.
		/// </summary>
		protected UserControlContainer UserControlContainer1;
		protected GroupBox GroupBox1;
		protected Button button1;
		protected EditBox APTypeEditBox;
		protected Welririx.Property.AddressControl uccBldgApplicationAddress;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected DropDownBox ddbSiteType;
		protected UserControlContainer ctlInfo;
		protected Welririx.UI.Web.Controls.Grid grAssocProp;
		protected Welririx.UI.Web.Controls.Grid grLinkSite;
		protected GroupBox Groupbox3;
		protected GroupBox GroupBox2;
		protected NavigationBar NavigationBar1;

		/// <summary>
		/// Does nothing; this page's title is set only in InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Same order as the other pages: designer setup first, then base.OnInit.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = "Change Site/Property";
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
