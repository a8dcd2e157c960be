// Stand-in for Family Tree Maker's plug-in interfaces: only the members that the Passage Express plug-in uses.
using System.Collections.Generic;
using MyFamily.Shared.Interfaces;

namespace MyFamily.FTM.Plugins.External
{
	public interface IPlugin
	{
		string Name { get; }
	}

	public interface ISupportsFileExport
	{
		string DisplayName { get; }
		string DisplayDescription { get; }
		FileExportPluginSettings PluginSettings { get; }
		FileOperationResults PerformExport(IDataService dataService, string path);
	}

	public class FileOperationResults
	{
		public bool Success { get; set; }
		public string Messsage { get; set; }
	}

	public class FileExportPluginSettings
	{
		public bool DisplaySaveFileDialog { get; set; }
		public string FileFilter { get; set; }
		public string FileName { get; set; }
	}
}

namespace MyFamily.Shared.Interfaces
{
	public interface IDataService
	{
		string FileName { get; }
		IPerson CurrentPerson { get; }
		IPerson HomePerson { get; }
		string MediaDirectory { get; }
		EntityList<IPerson> People { get; }
		EntityList<IFact> Facts { get; }
	}

	public interface IMediaContainer
	{
		EntityList<IMedia> Media { get; }
	}

	public interface IFactContainer
	{
		EntityList<IFact> Facts { get; }
	}

	public interface IPerson
	{
		int ID { get; }
		int PID { get; }
		PersonName Name { get; }
		string Sex { get; }
		bool IsDead { get; }
		IPerson Father { get; }
		IPerson Mother { get; }
		IPerson Spouse { get; }
		IMedia Photo { get; }
		IFact Birth { get; }
		IFact Death { get; }
		IList<IChild> GetChildren();
	}

	public interface IFact
	{
		int ID { get; }
		string Type { get; }
		string Date { get; }
		string Place { get; }
		string Text { get; }
	}

	public interface IMedia
	{
		int ID { get; }
		string Caption { get; }
		string Date { get; }
		string Description { get; }
		string Filename { get; }
	}

	public interface IChild
	{
		IPerson Person { get; }
	}

	public class PersonName
	{
		public string FamilyName { get; set; }
		public string GivenName { get; set; }
		public string NameSuffix { get; set; }
	}

	public class EntityList<T> : List<T>
	{
		public IList<T> GetAll()
		{
			return this;
		}

		// what FTM's flag selects is not known here: every item is returned either way
		public IList<T> GetAll(bool flag)
		{
			return this;
		}
	}
}
