// Stand-in of the application server's Building components (Welririx.CDR.Building): each class is the component
// that its moniker names, over the in-memory store.
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Building
{
	public interface IApplicationType : IBusinessComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
	}

	public interface IStatusCode : IBusinessComponent
	{
		string Code { get; set; }
	}

	public interface IApplicationProcessState : IBusinessComponent
	{
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		IApplicationType ApplicationType { get; set; }
		IStatusCode BuildingApplicationStatus { get; }
	}

	public interface IStatusCodeLink : IBusinessComponent
	{
		IStatusCode StatusCode { get; }
		IApplicationType BuildingTypeKey { get; }
	}

	public interface IStatusCodeLinkCollection : IEnumerable
	{
		int BuildingTypeKey { get; set; }
		Result Load();
	}

	public interface IStatusCodeCollection : IEnumerable
	{
		void Add(IStatusCode statusCode);
	}

	public interface IStatusLog : IBusinessComponent
	{
	}

	public interface IBuildingApplication : IBusinessComponent
	{
		int BuildingApplicationKey { get; set; }
		string ApplicationNumber { get; }
		IApplicationType ApplicationType { get; }
		IStatusCode BuildingApplicationStatus { get; }
		IApplicationProcessState ProcessState { get; }
		Result UpdateProcessState(IStatusLog statusLog);
		Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool bDifferentTypes);
	}

	public class ApplicationType : BusinessComponent, IApplicationType
	{
		public int ApplicationTypeKey { get; set; }
		string IApplicationType.ApplicationType { get; set; }
		public string Description { get; set; }
		protected override string[] IdProperties { get { return new[] { "ApplicationType" }; } }
	}

	public class StatusCode : BusinessComponent, IStatusCode
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public DateTime? EffectiveDate { get; set; }
		public DateTime? ExpireDate { get; set; }
		public int StatusCodeKey { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code" }; } }
	}

	// A milestone of an application type, and the application status that goes with it.
	public class ApplicationProcessState : BusinessComponent, IApplicationProcessState
	{
		public string Code { get; set; }
		public string Description { get; set; }
		public IApplicationType ApplicationType { get; set; }
		public IStatusCode BuildingApplicationStatus { get; set; }
		public int ProcessStateKey { get; set; }
		protected override string[] IdProperties { get { return new[] { "Code", "ApplicationType" }; } }
	}

	// A status code that applications of a type may take.
	public class StatusCodeLink : BusinessComponent, IStatusCodeLink
	{
		public IStatusCode StatusCode { get; set; }
		public IApplicationType BuildingTypeKey { get; set; }
		public int StatusCodeLinkKey { get; set; }
	}

	public class StatusCodeLinkCollection : ComponentCollection<IStatusCodeLink>, IStatusCodeLinkCollection
	{
		public int BuildingTypeKey { get; set; }
	}

	public class StatusCodeCollection : ComponentCollection<IStatusCode>, IStatusCodeCollection
	{
	}

	// A change of an application's status and milestone.
	public class StatusLog : BusinessComponent, IStatusLog
	{
		public int StatusLogKey { get; set; }
		public int BuildingApplicationKey { get; set; }
		public string StatusCode { get; set; }
		public string ProcessState { get; set; }
		public string Comments { get; set; }
		public DateTime? LogDate { get; set; }
	}

	public class BuildingApplication : BusinessComponent, IBuildingApplication
	{
		public string ApplicationNumber { get; set; }
		public IApplicationType ApplicationType { get; set; }
		public IStatusCode BuildingApplicationStatus { get; set; }
		public IApplicationProcessState ProcessState { get; set; }
		public int BuildingApplicationKey { get; set; }
		protected override string[] IdProperties { get { return new[] { "ApplicationNumber" }; } }

		// Gives the application the status and the milestone (of its type) that their codes name, and logs the change.
		public Result UpdateProcessState(IStatusLog statusLog)
		{
			ProcessState.ApplicationType = ApplicationType;
			if (ProcessState.Code.Trim().Length > 0 && !Found(ProcessState.LoadByID()))
				return new Result(this, 1, ResultSeverity.Error, "Milestone " + ProcessState.Code + " does not exist for type " + ApplicationType.ApplicationType);
			if (!Found(BuildingApplicationStatus.LoadByID()))
				return new Result(this, 2, ResultSeverity.Error, "Status " + BuildingApplicationStatus.Code + " does not exist");
			Result result = Save();
			StatusLog log = (StatusLog)statusLog;
			log.StatusLogKey = 0;
			log.BuildingApplicationKey = BuildingApplicationKey;
			log.StatusCode = BuildingApplicationStatus.Code;
			log.ProcessState = ProcessState.Code;
			log.LogDate = ServerApplication.GetDateToday();
			return result + log.Save();
		}

		// Gives each application the status set here where one is, and, for applications of one type, the milestone too.
		public Result UpdateStatusMilestoneForMultipleApplications(ArrayList keys, IStatusLog statusLog, bool bDifferentTypes)
		{
			Result result = Result.Success;
			foreach (object key in keys)
			{
				BuildingApplication application = new BuildingApplication { BuildingApplicationKey = Converter.CastToInt(key) };
				result += application.LoadByKey();
				if (BuildingApplicationStatus.Code.Length > 0) application.BuildingApplicationStatus.Code = BuildingApplicationStatus.Code;
				if (!bDifferentTypes && ProcessState.Code.Length > 0) application.ProcessState.Code = ProcessState.Code;
				result += application.UpdateProcessState(new StatusLog { Comments = ((StatusLog)statusLog).Comments });
			}
			return result;
		}

		private static bool Found(Result result) { return result.IsSuccess && !result.IsNoDataFound; }
	}
}
