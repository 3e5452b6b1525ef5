/*
 * Fills the header labels and applies the current user's access rights for the building
 * application viewer. Everything is driven from the application component that CompList holds
 * under m_APPL. Most menu items and tabs are checked against two right paths: one built from the
 * application type and one built from the current status code. So the same user can see different
 * items as an application moves through statuses. Tabs are built as pages when a TabPane is passed
 * in, and are otherwise shown or hidden through page commands. The planning-condition handlers
 * open child applets whose completion callback, ReloadPlanCondGrid, reloads the conditions grid,
 * may advance the process state, and then reloads the applet.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.Billing;
namespace Welririx.CDR.Building
{
	/// <summary>
	/// Summary description for BldgApplicationViewerApplet.
	/// </summary>
	public partial class BldgApplicationViewerApplet : ApplicationViewerBaseApplet
	{

		/// <summary>
		/// SetHeaderAreaText fills the status boxes at the header of the page as well as the account 
		/// number and the name of the account responsible.
		/// Overload if necessary.
		/// </summary>
		/// <returns>Result object</returns>
		protected override Result SetHeaderAreaText()
		{
			// Each later step adds its result with +=, and the steps after the base call keep
			// running whatever earlier lookups returned.
			Result result = Result.Success;

			// The base call must come first, and none of the labels below are filled unless it
			// succeeds.
			result = base.SetHeaderAreaText();  // call base to open component and set status bar
			if(result.IsSuccess)
			{
				// If CompList has no application component, nothing below runs and the base result
				// is returned as is.
				IBuildingApplication app = (IBuildingApplication )CompList.GetByID(m_APPL);
				if(app != null)
				{
					string aStr = null;

					// Application Status
					result += LoadLocalString(ref aStr, "TTStatus1");
					// The resource string is used as a format template for the status code; a
					// missing or empty template leaves the label unchanged.
					if (aStr != null && aStr.Length > 0)
					{
						aStr = string.Format(aStr, app.BuildingApplicationStatus.Code);
						// The label is looked up by its decorated name; when that lookup returns
						// null, SetControlValueContaining is given the plain id instead.
						Label label1 = (Label )FindControl(GetDecoratedName("labelAppStat1"));
						if(label1 != null)  // proceed if label exists
							label1.Text = aStr;
						else
							SetControlValueContaining("labelAppStat1", aStr);
					}

					// Finalized Date
					aStr = null;
					// The second line picks one message in order of precedence: the finalized
					// date, else the process state code, else the TTNoState text. For example, a
					// finalized application that also has a state code shows only the finalized
					// date.
					if(app.FinalizedDateTime != NullDefault.DateTimeDefault )
					{
						result += LoadLocalString(ref aStr, "TTStatus2");
						aStr = string.Format(aStr, app.FinalizedDateTime );
					}
					else if(app.ProcessState.Code.Length > 0 )
					{
						result += LoadLocalString(ref aStr, "TTStatusState");
						aStr = string.Format(aStr, (app.ProcessState).Code );
					}
					else
						result += LoadLocalString(ref aStr, "TTNoState");

					// Shared display step for whichever of the three messages was chosen above.
					if (aStr != null && aStr.Length > 0)
					{
						Label label2 = (Label )FindControl(GetDecoratedName("labelAppStat2"));
						if(label2 != null)  // proceed if label exists
							label2.Text = aStr;
						else
							SetControlValueContaining("labelAppStat2", aStr);
					}

					// Unpaid fees
					aStr = null;
					result += LoadLocalString(ref aStr, "TTStatus3");
					if (aStr != null && aStr.Length > 0)
					{
						// TotalUnpaidFees is formatted with "N", which adds group separators and
						// the culture's default decimals; under en-US, 1234.5 becomes "1,234.50".
						aStr = string.Format(aStr, ((IBuildingApplicationBase)app).Application.TotalUnpaidFees.ToString("N") );
						Label label3 = (Label )FindControl(GetDecoratedName("labelAppStat3"));
						if(label3 != null)  // proceed if label exists
							label3.Text = aStr;
						else
							SetControlValueContaining("labelAppStat3", aStr);
					}

					// Account Number
					SetAccountNumber(((IBuildingApplicationBase)app).Application.Account);

					// Billing Account Number
					IAccount billingAccount = (IAccount)CompList.GetByID("Account");
					// The billing account is a separate component under the id "Account"; when it
					// is absent, the billing label and its tooltip are left untouched.
					if (billingAccount != null)
					{
						Label billingAcctNumLabel;
						billingAcctNumLabel = FindControl<Label>(GetDecoratedName("labelBillingAccountNumber"));
						if (billingAcctNumLabel != null)
						{
							billingAcctNumLabel.Text = billingAccount.Number;
						}
						else
						{
							SetControlValueContaining("labelBillingAccountNumber", billingAccount.Number);
						}
						// set the tooltip with the name of the responsible account holder(s)
						SetControlAttribute(GetDecoratedName("labelBillingAccountNumber"), "ToolTip", GetResponsibleAccountHolderName());
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Method to apply the necessary security access for the ActionButton.
		/// </summary>
		/// <returns>Result object</returns>
		private Result SetAccessActionButtonItems()
		{
			// bHaveAccess turns true once any menu item is granted, and it decides at the end
			// whether the whole btAction button is disabled.
			Result result = Result.Success;
			bool bAccess;
			bool bHaveAccess = false;

			// if current user does not have access to the applet, whole action button must be greyed out
			if (HasViewAccess == false)
			{
				// bHaveAccess is still false here, so !bHaveAccess disables the whole button
				// without checking any single item.
				result += this.Page.AddCommand(new CmdSetInternalButtonDisabled("btAction", !bHaveAccess));
			}
			else
			{

				IBuildingApplication app = (IBuildingApplication)CompList.GetByID(m_APPL);
				// The application is loaded on demand; a failed or empty load skips every per-item
				// command below, including the final whole-button command.
				if (app.IsLoaded == false)
				{
					result = app.LoadByKey();
				}

				if (result.IsSuccess && result.IsNoDataFound == false)
				{
					string applType = app.ApplicationType.ApplicationType;
					string statusCode = app.BuildingApplicationStatus.Code;
					// stateKey selects the Applicants constraint below; state 1 skips the
					// constraint lookup entirely.
					int stateKey = app.ProcessState.ProcessStateKey;

					// change status state
					bAccess = CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Appl Status and State",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Appl Status and State/Status/" + app.BuildingApplicationStatus.Code );
					// Each granted item keeps the whole action button enabled at the end; items
					// are checked in a fixed order but each check is independent.
					if (bAccess == true) {bHaveAccess = true;}
					result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeStatusState" , bAccess ));
				
					// change job description
					bAccess = CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Job Description",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Job Description/Status/" + app.BuildingApplicationStatus.Code );
					if (bAccess == true) {bHaveAccess = true;}
					result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicationInfo" , bAccess ));

					// change sites
					bAccess = CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Sites/Change Sites",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Sites/View/Status/" + app.BuildingApplicationStatus.Code );
					if (bAccess == true) {bHaveAccess = true;}
					result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeSites" , bAccess ));

					// change applicants
					if(stateKey > 1)  // stateKey == 1 implies that always allow applicants to be changed
					{
						// Above state 1, only an Optional, Required or Conditional Applicants
						// constraint lets the right decide. Any other value forces
						// mcChangeApplicants off; for example, DisplayOnly in state 3 disables it
						// whatever rights the user has.
						CDRConstraintsEnum constraint = GetConstraint(stateKey, CDRConstraintControlEnum.Applicants);
						if(constraint != CDRConstraintsEnum.Optional && constraint != CDRConstraintsEnum.Required && constraint != CDRConstraintsEnum.Conditional)
						{
							result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicants" , false ));
						}
						else
						{
							bAccess = CurrentUser.HaveAccRight(
								"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Applicants/Change Applicants",
								"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Applicants/View/Status/" + app.BuildingApplicationStatus.Code );
							// A grant in this branch does not set bHaveAccess, unlike the state-1
							// branch below.
							result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicants" , bAccess ));
						}
					}
					else
					{
						bAccess = CurrentUser.HaveAccRight(
							"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Applicants/Change Applicants",
							"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Applicants/View/Status/" + app.BuildingApplicationStatus.Code );
						if (bAccess == true) {bHaveAccess = true;}
						result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicants" , bAccess ));
					}

					// change associated licenses
					bAccess = CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Change Associated Licenses/Change Associated Licenses",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Change Associated Licenses/View/Status/" + app.BuildingApplicationStatus.Code );
					if (bAccess == true) {bHaveAccess = true;}
					result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeContractorLicense" , bAccess ));

					// group add
					bAccess = CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/Action Menu/Group Add/Group Add",
						"CDR/Building/Status Codes/Application/View Application/Action Menu/Group Add/View/Status/" + app.BuildingApplicationStatus.Code );
					if (bAccess == true) {bHaveAccess = true;}
								result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcGroupAdd" , bAccess ));

					// supervisor override
					bAccess = ((IBuildingApplicationBase)app).ApplicationType.HasSupervisorOverride && HasViewAccess;
					// Supervisor override uses no right path; it follows the application type's
					// HasSupervisorOverride flag, since HasViewAccess is already true in this
					// branch.
					if (bAccess == true) {bHaveAccess = true;}
						result += Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcSupervisorOverride" , bAccess ));

					// if no item is accessible, grey out the whole action button
					result += Page.AddCommand( new CmdSetInternalButtonDisabled("btAction", !bHaveAccess ));
				}
			}
			return result;
		}

		/// <summary>
		/// Method to apply security to to enable/disable navigation buttons
		/// </summary>
		private Result SetAccessOnNextPrevious(string CurrentTab)
		{
			Result result = Result.Success;
			// Maps the current tab id to its area-specific access routine; "Attachments" and any
			// unlisted id add nothing, so Success is returned.
			switch (CurrentTab)
			{
				case "ApplicationDetails":
					result += SetAccessOnApplicationDetailsArea();
					break;
				case "Reviews":
					result += SetAccessOnReviewsArea();
					break;
				case "Inspections":
					result += SetAccessOnInspectionsArea();
					break;
				case "Conditions":
					result += SetAccessOnConditionsArea();
					break;
				case "ProfLicense":
					result += SetAccessOnProfLicenseArea();
					break;
				case "Fees":
					result += SetAccessOnFeesArea();
					break;
				case "Bonds":
					result += SetAccessOnBondsArea();
					break;
				case "Valuations":
					result += SetAccessOnValuationsArea();
					break;
				case "Applicants":
					result += SetAccessOnApplicantsArea();
					break;
				case "Sites":
					result += SetAccessOnSitesArea();
					break;
				case "ModelHomes":
					result += SetAccessOnModelHomesArea();
					break;
				case "Employees":
					result += SetAccessOnEmployeesArea();
					break;
				case "Related":
					result += SetAccessOnRelatedRecordsArea();
					break;
				case "Logs":
					result += SetAccessOnLogsArea();
					break;
				case "Attachments":
					break;
			}
			return result;
		}

		/// <summary>
		/// Method to show or hide a tab based on access right.
		/// </summary>
		/// <returns>Result object</returns>
		private Result AddShowTabCmd(string tab, string tabPage, bool bShow)
		{
			Result result = Result.Success;

			// result is replaced rather than accumulated here, so it holds only the AddCommand
			// outcome.
			result = this.Page.AddCommand(new CmdShowTab(tab, tabPage, bShow));
			// Hiding the tab that is currently selected in tpApplInfo sets UseDefaultTab, which
			// AddInfoViewerTab reads to select m_defaultTabID instead.
			if (GetControlValue<string>(TabDecorator + "tpApplInfo") == tabPage && !bShow)
				UseDefaultTab = true;

			return result;
		}

		/// <summary>
		/// Method to set access on the tabpanes
		/// </summary>
		private Result SetAccessOnTabPanes(TabPane tp)
		{
			Result result = Result.Success;

			// The application is loaded on demand; a failed or empty load returns that result and
			// sets no tab visibility at all.
			IBuildingApplication application = (IBuildingApplication)CompList.GetByID(m_APPL);
			if (application.IsLoaded == false)
			{
				result = application.LoadByKey();
			}

			if (result.IsSuccess && result.IsNoDataFound == false)
			{

				string applType = application.ApplicationType.ApplicationType;
				// An empty application type text skips all tab access work, since every right path
				// is built from it.
				if (applType.Length > 0)
				{

					// Check if user has access to see Application details tab
					bool bAppdetailsViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Application Details/View Application Details",
						"CDR/Building/Status Codes/Application/View Application/View Application Details/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Reviews tab
					bool bReviewViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Reviews/View Reviews",
						"CDR/Building/Status Codes/Application/View Application/View Reviews/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Inspection tab
					bool bInspViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Inspections/View Inspections",
						"CDR/Building/Status Codes/Application/View Application/View Inspections/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Conditions tab
					bool bCondViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Conditions/View Conditions",
						"CDR/Building/Status Codes/Application/View Application/View Conditions/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see 'Req & Prof Lic'
					bool bProfLicViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Professional Licenses/View Professional Licenses",
						"CDR/Building/Status Codes/Application/View Application/View Professional Licenses/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Fees tab
					bool bFeesViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Fees/View Fees",
						"CDR/Building/Status Codes/Application/View Application/View Fees/View Fees/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Bonds tab
					bool bBondsViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Bonds/View Bonds",
						"CDR/Building/Status Codes/Application/View Application/View Bonds/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Valuations tab
					bool bValViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Valuations/View Valuations",
						"CDR/Building/Status Codes/Application/View Application/View Valuations/View/Status/" + application.BuildingApplicationStatus.Code );

					// Applicants visibility is first taken from the rights and then narrowed by
					// the process-state constraint below.
					bool bApplicantViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Applicants/View Applicants",
						"CDR/Building/Status Codes/Application/View Application/View Applicants/View/Status/" + application.BuildingApplicationStatus.Code );
					// Above state 1, a Never constraint hides the Applicants tab and disables the
					// change-applicants item. DisplayOnly keeps the tab visible but still disables
					// the item.
					if (bApplicantViewAccess && application.ProcessState.ProcessStateKey > 1)
					{
						CDRConstraintsEnum eIsApplicant = GetConstraint(application.ProcessState.ProcessStateKey, CDRConstraintControlEnum.Applicants);
						if (eIsApplicant == CDRConstraintsEnum.Never)
						{
							bApplicantViewAccess = false;
							result = this.Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicants" , false ));
						}
						else if (eIsApplicant == CDRConstraintsEnum.DisplayOnly)
						{
							result = this.Page.AddCommand( new CmdSetActionButtonCommandsVisibility ("btAction", true , "mcChangeApplicants" , false ));
						}
					}

					bool bSitesViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Site Property/View Site Property",
						"CDR/Building/Status Codes/Application/View Application/View Site Property/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Employee tab
					bool bEmployeeViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Employees/View Employees",
						"CDR/Building/Status Codes/Application/View Application/View Employees/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Related Records tab
					bool bRecordsViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Related Records/View Related Records",
						"CDR/Building/Status Codes/Application/View Application/View Related Records/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Logs tab
					bool bLogsViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Logs/View Logs",
						"CDR/Building/Status Codes/Application/View Application/View Logs/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Attachments tab
					bool bAttViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Attachments/View Attachments",
						"CDR/Building/Status Codes/Application/View Application/View Attachments/View/Status/" + application.BuildingApplicationStatus.Code );

					// Check if user has access to see Model Home tab
					bool bModelHomeViewAccess=CurrentUser.HaveAccRight(
						"CDR/Building/Application Types/" + applType + "/Application/View Application/View Model/View",
						"CDR/Building/Status Codes/Application/View Application/View Model/View/Status/" + application.BuildingApplicationStatus.Code );
					// The Model Homes tab needs both the view right and
					// DisplayModelHome(application) to be true.
					if(bModelHomeViewAccess == true && DisplayModelHome(application) == true)
						bModelHomeViewAccess = true;
					else
						bModelHomeViewAccess = false;

					// With a TabPane, every tab is created as a page; without one, the existing
					// tabs are only shown or hidden through commands against tpApplInfo.
					if (tp != null)
					{
						// The default tab is always shown, so at least one tab stays visible
						// whatever rights the user has.
						result += AddInfoViewerTab(tp, "tpgApplViewer1", m_defaultTabID, "Rule_swpJobDescription", "CDR/15x13_ApplicationInformation.gif", true);

						result += AddInfoViewerTab(tp, "tpgApplDetails", "Application Details", "Rule_swpApplicationDetails", "CDR/15x13_ApplicationDetails.gif", bAppdetailsViewAccess);
						result += AddInfoViewerTab(tp, "tpgReviews", "Reviews", "Rule_swpReviews", "CDR/15x13_BulildingReview.gif", bReviewViewAccess);
						result += AddInfoViewerTab(tp, "tpgInspections", "Inspections", "Rule_swpInspections", "CDR/15x13_BuildingInspection.gif", bInspViewAccess);
						result += AddInfoViewerTab(tp, "tpgConditions", "Conditions", "Rule_swpConditions", "CDR/15x13_Conditions.gif", bCondViewAccess);
						result += AddInfoViewerTab(tp, "tpgProfLic", "Required Licenses", "Rule_swpProfLicense", "CDR/15x13_Licenses.gif", bProfLicViewAccess);
						result += AddInfoViewerTab(tp, "tpgFees", "Fees", "Rule_swpFees", "CDR/15x13_Fees.gif", bFeesViewAccess);
						result += AddInfoViewerTab(tp, "tpgBonds", "Bonds", "Rule_swpBonds", "CDR/15x13_BondInfo.gif", bBondsViewAccess);
						result += AddInfoViewerTab(tp, "tpgValuations", "Valuations", "Rule_swpValuations", "CDR/15x13_ValuationDetail.gif", bValViewAccess);
						result += AddInfoViewerTab(tp, "tpgApplicants", "Applicants", "Rule_swpApplicants", "CDR/15x13_Applicants.gif", bApplicantViewAccess);
						result += AddInfoViewerTab(tp, "tpgSites", "Sites", "Rule_swpProperty", "CDR/15x13_SiteProperty.gif", bSitesViewAccess);
						result += AddInfoViewerTab(tp, "tpgModelHomes", "Model Homes", "Rule_swpModelHomes", "CDR/15x13_ModelHomeCharacteristics.gif", bModelHomeViewAccess);
						result += AddInfoViewerTab(tp, "tpgEmployees", "Employees", "Rule_swpEmployees", "CDR/15x13_Employee.gif", bEmployeeViewAccess);
						result += AddInfoViewerTab(tp, "tpgRelatedRecords", "Related Records", "Rule_swpRelatedRecords", "CDR/15x13_ParentChildren.gif", bRecordsViewAccess);
						result += AddInfoViewerTab(tp, "tpgLogs", "Logs", "Rule_swpLogs", "CDR/15x13_Log.gif", bLogsViewAccess);
						result += AddInfoViewerTab(tp, "tpgAttachments", "Attachments", "Rule_swpAttachments", "CDR/15x13_Attachments.gif", bAttViewAccess);

						// Access on the job description area is applied only when the pages are
						// being built.
						result += SetAccessOnJobDescriptionArea();
					}
					else
					{
						// UseDefaultTab is reset first so that only a hide of the selected tab
						// during this pass can set it again through AddShowTabCmd.
						UseDefaultTab = false;

						result += AddShowTabCmd(TabDecorator + "tpApplInfo", m_defaultTabID, true);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Application Details", bAppdetailsViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Reviews", bReviewViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Inspections", bInspViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Conditions", bCondViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Required Licenses", bProfLicViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Fees", bFeesViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Bonds", bBondsViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Valuations", bValViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Applicants", bApplicantViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Sites", bSitesViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Model Homes", bModelHomeViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Employees", bEmployeeViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Related Records", bRecordsViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Logs", bLogsViewAccess);
						result += AddShowTabCmd(TabDecorator + "tpApplInfo", "Attachments", bAttViewAccess);

						// Navigation access is reapplied after the visibility commands, when the
						// tabs already exist.
						result += SetAccessOnNextPrevious();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Method to add the tab if user has appropriate access right.
		/// </summary>
		/// <returns>Result object</returns>
		private Result AddInfoViewerTab(TabPane tp, string id, string title, string method, string icon, bool bShow)
		{
			Result result = Result.Success;
			// The id serves as both the page id and TabId, while Method, AppletId and Moniker tie
			// the page back to this applet instance and its rule method.
			TabPage thisPage = new TabPage(id);
			thisPage.TabId = id;
			thisPage.Title = title;
			thisPage.Icon = icon;
			thisPage.AppletId = Context.InstanceId;
			thisPage.Method = method;
			thisPage.Moniker = "Welririx.CDR.Building.BldgApplicationViewerApplet";
			tp.Pages.Add(thisPage);

			// The current tab is matched against the title, not the id. For example, a tpApplInfo
			// value of "Fees" makes the Fees page current unless UseDefaultTab forces
			// m_defaultTabID.
			string CurrentTab = GetControlValue<string>(TabDecorator + "tpApplInfo");
			if (UseDefaultTab)
				CurrentTab = m_defaultTabID;
			if(CurrentTab == title)
				tp.Current = thisPage;

			// Hidden tabs are still added to Pages and then hidden by command; the command's
			// result is not added to the returned result.
			if (bShow == false)
				Page.AddCommand(new CmdShowTab(TabDecorator + "tpApplInfo", title, bShow));

			return result;
		}

		/// <summary>
		/// Reloads the planning conditions grid after a child applet finishes, optionally
		/// moves the application to its next process state, and then reloads the applet.
		/// </summary>
		/// <returns>Result object.</returns>
		public Result ReloadPlanCondGrid(params object[] obj)
		{
			Result result = Result.Success;
			IBuildingApplication application = (IBuildingApplication )CompList.GetByID(m_APPL);
			// The grid is found by partial name; when it is absent, the conditions collection is
			// not reloaded.
			GridState planCondsGrid = (GridState)GetControlValueContaining("gPlanConds");
			if (planCondsGrid != null)
			{
				// The collection is cleared and re-keyed to this application before Load, so it
				// reflects whatever the child applet changed.
				application.PlanningConditions.Clear();
				application.PlanningConditions.BuildingApplication = application.BuildingApplicationKey;
				application.PlanningConditions.Load();
				planCondsGrid.Refresh(true);
			}

			// Only a first argument equal to the exact string "Update" advances the process state.
			// A callback with ("Update") moves the state and reloads; a callback with no arguments
			// only reloads.
			if(obj.Length > 0 && ((obj[0] is string) && (((string)obj[0]).Equals("Update"))))
			{
				result = application.ProcessNextState();
			}

			// A failed state transition skips OnApplicationReload and returns that failure.
			if(result.IsSuccess) 
			{

				// set header area
				result = OnApplicationReload();
			}

			return result;
		}

		/// <summary>
		/// Finds the applicant flagged as primary, loads that contact into the primary-applicant
		/// component, and copies it into the "Info" contact. With no primary applicant, the
		/// component is cleared and the cleared contact is copied.
		/// </summary>
		private Result SetPrimaryApplicant()
		{
			Result result = Result.Success;

			IBuildingApplication application = (IBuildingApplication )CompList.GetByID(m_APPL);
			IContact primaryApplicant = (IContact)CompList.GetByID(m_COMPID_PRIMARYAPPLICANT);
			IContact infoApplicant = (IContact)CompList.GetByID("Info");

			if (application != null && primaryApplicant != null)
			{
				int primaryApplicantKey = 0;
				// The first applicant flagged primary wins; a contact key of 0 is treated as no
				// primary applicant.
				foreach(IApplicant applicant in (IApplicantCollection)application.Applicants)
				{
					if(applicant.IsPrimaryApplicant)
					{
						primaryApplicantKey = applicant.Contact.ContactKey;
						break;
					}
				}

				if(primaryApplicantKey != 0)
				{
					primaryApplicant.ContactKey = primaryApplicantKey;
					result += primaryApplicant.LoadByKey();
				}
				else
				{
					result += primaryApplicant.Clear();
				}

				if(result.IsSuccess)
				{
					// The copy happens only when the load or clear succeeded, and its result
					// replaces the accumulated one.
					result = infoApplicant.CopyFrom(primaryApplicant);
				}

			}
			else
			{
				// Returned when either the application or the primary-applicant component is
				// missing from CompList.
				result = new Result(this, 1L, ResultSeverity.Critical, "Components came from CompList as null.");
			}

			return result;
		}

		public Result OnPlanCondAdd()
		{
			Result result = Result.Success;
			IBuildingApplication application = (IBuildingApplication )CompList.GetByID(m_APPL);

			// see if user has access to the function
			bool bAccess = CurrentUser.HaveAccRight(
								"CDR/Building/Application Types/" + application.ApplicationType.ApplicationType + "/Application/View Application/View Conditions/View Planning Conditions/Create New",
								"CDR/Building/Status Codes/Application/View Application/View Conditions/View Planning Conditions/Create New/Status/" + application.BuildingApplicationStatus.Code );


			// The create right is handed to the selection applet instead of blocking the call, so
			// the applet opens either way and ReloadPlanCondGrid runs when it finishes.
			result = CallChildApplet(
						"Welririx.CDR.Planning.PlanConditionSelectApplet",
						new EventDelegate(ReloadPlanCondGrid), 
						(CDRProductFamily)CDRProductFamily.Building,
						application.BuildingApplicationKey,
						bAccess);

			return result;
		}

		public Result OnPlanCondUpdate(params object[] obj)
		{
			Result result = Result.Success;
			IBuildingApplication application = (IBuildingApplication )CompList.GetByID(m_APPL);
			// obj[0] must hold the condition key as a boxed int; an empty array or any other type
			// throws at this cast.
			int planCondKey = (int)obj[0];

			// The editor receives the key, the application key and the application object itself,
			// and reports back through ReloadPlanCondGrid, which advances the state only if the
			// editor passes "Update".
			result = CallChildApplet(
						"Welririx.CDR.Planning.PlanConditionEditorBLDGApplet",
						new EventDelegate(ReloadPlanCondGrid),
						true,
						false,
						planCondKey,
						application.BuildingApplicationKey,
						application);

			return result;
		}
		public Result ChangePlCondStatus()
		{
			Result result = Result.Success;
			GridState planGrid = (GridState)GetControlValueContaining("gPlanConds");
			if (planGrid != null)
			{
				if (planGrid.SelectedRows.Count > 0)
				{
					// One key is collected from the gcKey cell of each selected row, in the order
					// of SelectedRows.
					int[] arrayKeys=new int[planGrid.SelectedRows.Count];
					for(int i=0;i < planGrid.SelectedRows.Count;i++)
					{
						arrayKeys[i]=(int)planGrid.SelectedRows[i].Cells["gcKey"].Value;
					}
					result = CallChildApplet(
								"Welririx.CDR.Planning.PlanConditionStatusChangeApplet",
								new EventDelegate(ReloadPlanCondGrid), 
								(CDRProductFamily)CDRProductFamily.Building, 
								arrayKeys);
				}
				else
				{
					// With no rows selected only a message is shown and Success is returned; when
					// the grid itself is missing, nothing happens.
					OpenMessageBox(LoadLocalString("NoSelectedPlanningConditions"));
				}
			}

			return result;
		}
	}
}
