/*
 * Configures the batch task that moves building applications to their next state: a serializable
 * settings class holds an application type, work type, priority and a per-run record count, and an
 * applet edits and validates them. Settings arrive as XML through TaskConfig, either from a string
 * key or from the ITaskApplet InitViewEx overloads, and are deserialized into the state entry
 * "ConfigData". InitialLoad copies that entry into the form controls. OnValidate reads the
 * controls back, checks each non-blank code by loading its component, and stores the entry again
 * only on success. The TaskConfig getter serializes the current state entry back to XML.
 */
using System;
using System.Text;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Building;
using Welririx.Core.BatchProcessing;
using System.IO;
using System.Xml.Serialization;

namespace Welririx.CDR.Building
{
  #region ProcessNextStateControlApplet Data Class
    /// <summary>
    /// this class is used to hold the configuration data for 
    /// the Process Building Application Next State batch task.
    /// </summary>
    [SerializableAttribute()] 
    public class BuildingApplicationNextStateBatchConfig
    {
        // This field is used to limit the # of records that we run at a time.  The process will
        // then reschedule and continue on where it left off -- see the next state routine
        // where after this process.  Set to 0 if you want all records to be processed each run
        public int nNumOfRecsToCommit;
        /// <summary>
        /// An empty value, or a single space, makes the applet's matching validator skip its lookup
        /// and count the code as valid.
        /// </summary>
        public string ApplicationType = String.Empty;
        public string WorkType = String.Empty;
        public string Priority = String.Empty;
    }
    #endregion ProcessNextStateControlApplet Data Class

    /// <summary>
    /// Keeps its working settings in the state entry "ConfigData" and not only in
    /// m_NextStateConfig; most methods reload the field from that entry before using it, so both
    /// must be kept in step.
    /// </summary>
    public class ProcessNextStateControlApplet : ContainedVisualApplet, ITaskApplet
    {
        #region Private
        // Caller's UCC id
        private string m_strCallersUCCID;

        // This class will called on initView() to collect 
        // any setup info needed by the task applet and serialize it..
        private string m_NextStateConfigPageName = "ProcessNextStateControl.ascx";
        // Actual physical class
        // initialized to avoid browser error when applet is first started.
        private BuildingApplicationNextStateBatchConfig m_NextStateConfig = new BuildingApplicationNextStateBatchConfig();

        // error codes for data validations
        public int m_nInvalidPriority = 100;
        public int m_nInvalidWorkType = 200;
        public int m_nInvalidApplType = 300;
        #endregion Private

        #region Constructors


        #endregion Constructors

        #region Protected Methods
        /// <summary>
        /// Session key built from the instance id, e.g. instance id "X" gives "X_SOURCE";
        /// CleanUpStateSettings removes this entry.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return ((Context)VContext).InstanceId + "_SOURCE"; }
        }
        /// <summary>
        /// Resolves to the config control under PagePath, e.g. PagePath "/Bldg" gives
        /// "/Bldg/ProcessNextStateControl.ascx".
        /// </summary>
        protected override string PageUrl
        {
          get { return PagePath + "/" + m_NextStateConfigPageName; }
        }

      #endregion Protected Methods

        #region Public Methods
        public string TaskConfig
        {
            get
            {
                XmlSerializer s = new XmlSerializer(typeof(BuildingApplicationNextStateBatchConfig));
                StringBuilder oSB = new StringBuilder();
                StringWriter oWriter = new StringWriter(oSB);
                // The field is refreshed from state first, so the XML reflects the last saved
                // settings; when no entry exists nothing is written and an empty string is
                // returned.
                m_NextStateConfig = (BuildingApplicationNextStateBatchConfig) GetStateValue("ConfigData");
                if(m_NextStateConfig != null)
                    s.Serialize(oWriter, m_NextStateConfig);
                return oSB.ToString();
            }
            set
            {
                XmlSerializer s = new XmlSerializer(typeof(BuildingApplicationNextStateBatchConfig));
                StringReader xmlReader = null;
                // An empty string keeps the current settings, but they are still written to state,
                // so a later GetStateValue finds an entry.
                if (value.Length > 0)
                {
                    xmlReader = new StringReader(value);
                    m_NextStateConfig = (BuildingApplicationNextStateBatchConfig) s.Deserialize(xmlReader);
                }
                SaveStateValue("ConfigData", m_NextStateConfig );
            }
        }
        public string TaskConfigPageName
        {
            get { return m_NextStateConfigPageName; }
        }

        /// <summary>
        /// Runs the base cleanup first, then drops both the saved settings and the session popup
        /// key.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ConfigData");
            VContext.Session.Remove(SessionPopupSource);
        }
        /// <summary>
        /// Stores the field's settings, which are a new default object unless TaskConfig already
        /// replaced them, so InitialLoad and GetFieldValues find a state entry.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result = base.SetDefaultValues();

            if (m_NextStateConfig != null)
            {
                SaveStateValue("ConfigData", m_NextStateConfig);
            }

            return result;
        }

        /// <summary>
        /// The check is on the field, but SetFieldValues reads the state entry itself, so the
        /// controls show what was last saved.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            if (m_NextStateConfig != null)
            {
                result = SetFieldValues();
            }

            return result;
        }
        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;
            // calls base.InitViewEx()
            result = base.InitViewEx(key, ucc);
            // Records the container's unique id as the caller; a non-empty string key is treated
            // as serialized settings and applied only after the base call succeeds.
            m_strCallersUCCID = ucc.UniqueID;

            if (result.IsSuccess && (key != null) && (key is string) && (key.ToString().Length > 0))
            {
                this.TaskConfig = (string)key;
            }

            return result;

        }


        //
        // Interface - ITask Applet
        //
        public Result InitViewEx(Object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // The task key is not used; the call forwards to the three-argument overload.
            return this.InitViewEx(p_Key, p_Id, p_sConfig);
        }

        public Result InitViewEx(Object key, string id, string sConfig)
        {
            Result result = Result.Success;
            // The caller id and settings are taken only when sConfig is non-null; an empty sConfig
            // still reaches TaskConfig, which keeps the current settings. The base initialization
            // runs afterwards with the given id.
            if (sConfig != null)
            {
                m_strCallersUCCID = id;
                if (result.IsSuccess && (sConfig != null))
                {
                    this.TaskConfig = sConfig;
                }
            }
            if (result.IsSuccess)
            {
                // Call base method
                result = base.InitViewEx(key, id);
            }
            return result;
        }
        public override Result OnValidate()
        {
          Result result = Result.Success;
          // Field values are read and checked only after ValidatePageControls returns true;
          // otherwise the result stays Success.
          if (ValidatePageControls())
          {
                result = GetFieldValues();
          }
          return result;
        }

        #endregion Public Methods

        #region Private Methods
        private Result ValidateApplicationType(BuildingApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            // A load that succeeds but finds no row becomes an error with code m_nInvalidApplType
            // (300) and the localized "InvalidApplType" text; a failed load result is returned
            // unchanged.
            if (dataValues.ApplicationType != null && dataValues.ApplicationType.Length > 0 && dataValues.ApplicationType.CompareTo(" ") != 0)
            {
                IApplicationType componentApplType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Building.ApplicationType", null, CurrentUser);
                if (componentApplType != null)
                {
                    componentApplType.ApplicationType = dataValues.ApplicationType;
                    result = componentApplType.LoadByID();
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string sLocalMessage = "";
                        LoadLocalString(ref sLocalMessage, "InvalidApplType");
                        result = new Result(m_nInvalidApplType, ResultSeverity.Error, sLocalMessage);
                    }
                }
            }
            return result;
        }

        private Result ValidateWorkType(BuildingApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            // Same pattern as the application type check, keyed by Code and failing with
            // m_nInvalidWorkType (200).
            if (dataValues.WorkType != null && dataValues.WorkType.Length > 0 && dataValues.WorkType.CompareTo(" ") != 0)
            {
                IWorkType componentWorkType = (IWorkType)ServerApplication.NewComponent("Welririx.CDR.Building.WorkType", null, CurrentUser);
                if (componentWorkType != null)
                {
                    componentWorkType.Code = dataValues.WorkType;
                    result = componentWorkType.Load();
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string sLocalMessage = "";
                        LoadLocalString(ref sLocalMessage, "InvalidWorkType");
                        result = new Result(m_nInvalidWorkType, ResultSeverity.Error, sLocalMessage);
                    }
                }
            }
            return result;
        }

        private Result ValidatePriority(BuildingApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            // Same pattern again, failing with m_nInvalidPriority (100) when no priority row
            // matches.
            if (dataValues.Priority != null && dataValues.Priority.Length > 0 && dataValues.Priority.CompareTo(" ") != 0)
            {
                IPriority componentPriority = (IPriority)ServerApplication.NewComponent("Welririx.CDR.Building.Priority", null, CurrentUser);
                if (componentPriority != null)
                {
                    componentPriority.Code = dataValues.Priority;
                    result = componentPriority.Load();
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string sLocalMessage = "";
                        LoadLocalString(ref sLocalMessage, "InvalidPriority");
                        result = new Result(m_nInvalidPriority, ResultSeverity.Error, sLocalMessage);
                    }
                }
            }
            return result;
        }

        private Result ValidateValues(BuildingApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
           
            // Checks run in the order application type, work type, priority; each later one runs
            // only while the result is still a success, so the first failure stops the chain.
            result = ValidateApplicationType(dataValues);
            if(result.IsSuccess)
                result += ValidateWorkType(dataValues);
            if(result.IsSuccess)
                result += ValidatePriority(dataValues);
            return result;
        }

        

        private Result GetFieldValues()
        {
            Result result = Result.Success;
            m_NextStateConfig = (BuildingApplicationNextStateBatchConfig) GetStateValue("ConfigData");
            if (m_NextStateConfig != null)
            {
              // Controls are looked up by decorated names, and the record count goes through
              // Convert.ToInt32; the settings are saved back to state only when all three codes
              // pass validation.
              m_NextStateConfig.ApplicationType = GetControlValue(GetDecoratedName("ebApplType")).ToString();
              m_NextStateConfig.WorkType = GetControlValue(GetDecoratedName("ebWorkType")).ToString();
              m_NextStateConfig.Priority = GetControlValue(GetDecoratedName("ebPriority")).ToString();
              m_NextStateConfig.nNumOfRecsToCommit = Convert.ToInt32(GetControlValue(GetDecoratedName("ebNumOfRec")));
              result = ValidateValues(m_NextStateConfig);
              if (result.IsSuccess) 
                SaveStateValue("ConfigData", m_NextStateConfig);
            }
            return result;
        }

        private Result SetFieldValues()
        {
            Result result = Result.Success;
            m_NextStateConfig = (BuildingApplicationNextStateBatchConfig)GetStateValue("ConfigData");
            if (m_NextStateConfig != null)
            {
              // Writes each setting into its control; the count is turned into text, e.g. 0
              // becomes "0".
              SetControlValue("ebApplType", m_NextStateConfig.ApplicationType);
              SetControlValue("ebWorkType", m_NextStateConfig.WorkType);
              SetControlValue("ebPriority", m_NextStateConfig.Priority);
              SetControlValue("ebNumOfRec", m_NextStateConfig.nNumOfRecsToCommit.ToString());
            }
            return result;
        }

        #endregion Private Methods
    }
}
