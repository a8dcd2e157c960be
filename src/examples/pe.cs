/*
 * Writes the data service's media, people and facts to a text file of nested, tagged blocks, then
 * starts an external program on that file if its install folder can be found. PerformExport first
 * picks the install folder from a registry value or one of two fixed paths. It then opens the
 * StreamWriter kept in the file field and writes every section through StartObject, WriteField and
 * CloseObject. Those three share the indent counter, which sets how many tabs start each line.
 * Each person refers to media, facts, relatives and children only by ID, and the records for those
 * IDs are in the Media and Facts sections.
 */
using System;
using System.IO;
using System.Diagnostics;
using MyFamily.FTM.Plugins.External;
using System.Collections.Generic;
using Microsoft.Win32;
using MyFamily.Shared.Interfaces;
namespace PassageExpressPlugin
{
	public class PEPluginClass : ISupportsFileExport, IPlugin
	{
		public FileOperationResults PerformExport(IDataService dataService, string path)
		{
			string strMediaPath;
			RegistryKey mKey;
			IList<IMedia> ML;
			string s;
			IList<IPerson> PL;
			IList<IChild> CL;
			IList<IFact> FL;
			string sExportFilePath;

			FileOperationResults result = new FileOperationResults();

			// load the media path 

			strMediaPath = "";
			// If the key is missing, strMediaPath stays empty and the fixed fallback paths below
			// are tried instead.
			mKey = Registry.CurrentUser.OpenSubKey(@"Software\VB and VBA Program Settings\Passage Express\Passage Express");
			if(mKey!=null)
				strMediaPath =(mKey.GetValue("InstalledPath")).ToString();
			// Each check replaces the path only when the current one is empty or is not an
			// existing directory, so the first existing candidate wins. If none exists, the path
			// ends as "" and the launch at the end is skipped.
			if(strMediaPath =="" || !(Directory.Exists(strMediaPath)))
				strMediaPath = @"c:\program files\passage express" ;
			if(strMediaPath =="" || !(Directory.Exists(strMediaPath)))
				strMediaPath = @"\program files\passage express"; 
			if(strMediaPath =="" || !(Directory.Exists(strMediaPath)))
				strMediaPath ="";
			else
				strMediaPath=EnsureBackslashAtEnd(strMediaPath);

			// get a temporary export folder
			
			sExportFilePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			sExportFilePath = EnsureBackslashAtEnd(sExportFilePath)+"Passage Express\\";
			if(!(Directory.Exists(sExportFilePath)))
				Directory.CreateDirectory(sExportFilePath);
			// Any existing file at the chosen path is removed, so the export starts from an empty
			// file.
			if(File.Exists(path))
				File.Delete(path);
			// Every write helper uses this shared writer, so it must be opened before the first
			// StartObject call.
			file = new StreamWriter(path);


			// information about this export

			WriteTime("Start of everything");

			StartObject("General");
			WriteField("WhichProgram","Family Tree Maker");
			WriteField("Export Date",DateTime.Now.ToString());
			WriteField("Export Author",AUTHOR);
			WriteField("Data Filename",dataService.FileName);
			WriteField("Data Filename Title","Family Tree Maker File");
			WriteField("Current Person",dataService.CurrentPerson.ToString());
			WriteField("Home Person",dataService.HomePerson.ToString());
			WriteField("Media Directory",dataService.MediaDirectory);
			WriteField("Get Software URL", "http://www.familytreemaker.com");
			CloseObject("General");


			// export all media

			WriteTime("Before Media");

			StartObject("Media");
			// Each media record is written in full only here; people point to these records by ID.
			ML = ((IMediaContainer)dataService).Media.GetAll();
			foreach(IMedia M in ML)
			{
				StartObject("MediaFile");
				WriteField("Caption",M.Caption);
				WriteField("Date",M.Date);
				WriteField("Description",M.Description);
                WriteField("Filename", M.Filename);
				WriteField("ID",M.ID.ToString());
				CloseObject("MediaFile");
            }

			CloseObject("Media");


			// export all people

			WriteTime("Before People");

			StartObject("People");
			PL = (dataService.People).GetAll();
			foreach(IPerson P in PL)
			{
				StartObject("Person");

				WriteField("ID",P.ID.ToString());

				WriteTime("Wrote ID");

				s = "";
				// IDs are joined with a leading "~", so media IDs 3 and 7 give "~3~7". With no
				// media, s stays "" and WriteField drops the field, so no Media line appears.
				ML = ((IMediaContainer)P).Media.GetAll(true);
				foreach(IMedia M in ML)
				{
					s = s+"~"+M.ID.ToString();
				}
				WriteField("Media",s);

				WriteTime("Wrote person media");

				s = "";
				// Name and Sex facts are left out because they are written as separate fields
				// below. The Facts section uses the same filter, so every ID listed here has a
				// matching Fact record.
				FL = (((IFactContainer)P).Facts).GetAll();
				foreach(IFact F in FL)
				{
					if(F.Type.ToString()!="Name" && F.Type.ToString()!="Sex")
						s = s+"~"+F.ID.ToString();
				}
				WriteField("Facts",s);

				WriteTime("Wrote person facts");


				// Relatives, photo, birth and death are written only when present; a missing one
				// leaves no line rather than an empty value.
				if(P.Father!=null)
					WriteField("FatherID",P.Father.ID.ToString());
				if(P.Mother!=null)
					WriteField("MotherID",P.Mother.ID.ToString());
				if(P.Spouse!=null)
					WriteField("SpouseID",P.Spouse.ID.ToString());

				if(P.Photo!=null)
					WriteField("PhotoID",P.Photo.ID.ToString());

				if(P.Birth!=null)
					WriteField("Birth",P.Birth.ID.ToString());
				if(P.Death!=null)
					WriteField("Death",P.Death.ID.ToString());

				WriteField("FamilyName",P.Name.FamilyName);
				WriteField("GivenName",P.Name.GivenName);
				WriteField("NameSuffix",P.Name.NameSuffix);

				WriteField("Sex",P.Sex.ToString());

				WriteField("PID",P.PID.ToString());
				WriteField("Is Dead",P.IsDead.ToString());

				WriteTime("Wrote misc stuff");

				s = "";
				// Child person IDs are joined in the same "~" form as media and facts.
				CL = P.GetChildren();
				foreach(IChild C in CL)
				{
					s = s+"~"+C.Person.ID;
				}
				WriteField("Children",s);

				WriteTime("Wrote kids");

				CloseObject("Person");
			}

			CloseObject("People");

			WriteTime("done with people");


			// export all facts

			StartObject("Facts");
			FL = (dataService.Facts).GetAll();
			foreach(IFact F in FL)
			{
				if(F.Type.ToString()!="Name" && F.Type.ToString()!="Sex")
				{
					StartObject("Fact");
					WriteField("ID",F.ID.ToString());
					// Date and Place are checked for null before ToString. Text is passed as is,
					// and WriteField skips it when it is null or empty.
					if(F.Date!=null)
						WriteField("Date",F.Date.ToString());
					if(F.Place!=null)
						WriteField("Place",F.Place.ToString());
					WriteField("Text",F.Text);
					WriteField("Type",F.Type.ToString());
					CloseObject("Fact");
				}
			}

			CloseObject("Facts");

			WriteTime("Done with facts");

			// close export file 

			file.Close();

			// start passage express

			if(strMediaPath != "")
			{
				// The export path is wrapped in quotes, so a path containing spaces reaches the
				// program as one argument.
				Process.Start(strMediaPath + "\\Passage.exe", "\"" + path + "\"");
				result.Messsage = EXPORTMSGDONE;
				result.Success = true;
				return result;
			}
			result.Messsage = EXPORTMSGERROR;
			result.Success = true;
			return result;
		}

        /// <summary>
        /// Appends a backslash only when the last character is not one, so "C:\data" becomes
        /// "C:\data\" and "C:\data\" is left unchanged.
        /// </summary>
        private string EnsureBackslashAtEnd(string s)
        {
            if (s.Substring(s.Length - 1, 1) != "\\")
            { s = s + "\\"; }
            return s;
        }
		/// <summary>
		/// A new settings object is built on each get, with a save-file dialog, a filter for the
		/// import extension and a default file name.
		/// </summary>
		public FileExportPluginSettings PluginSettings
		{ 
			get 
			{
					FileExportPluginSettings settings = new FileExportPluginSettings();
					
					settings.DisplaySaveFileDialog = true;
					settings.FileFilter = "Passage Express Import file (*.peimport)|*.peimport|All files (*.*)|*.*";
					settings.FileName = "sample.peimport";
					return settings;
			}
		}

		/// <summary>
		/// Name of the plugin that will be displayed within the export file menu
		/// </summary>
		public string DisplayName{ get {return("Passage Express Export");}}
		/// <summary>
		/// Tooltip that describes the dll export plugin
		/// </summary>
		public string DisplayDescription{ get {return("This plugin exports FTM data to Passage Express Software.");}}

        // Plugin Management

        Int32 startingTime = Environment.TickCount;
        public string Name { get { return "PassageExpressPlugin2010Export"; } }




		private StreamWriter file;

		/// <summary>
		/// An object opens with a line such as "!~{Person" and closes with "Person}~!". A field is
		/// written as "ID &amp;{12}&amp;".
		/// </summary>
		const string OPENINGTAG = "!~{";
		const string CLOSINGTAG = "}~!";
		const string OPENINGDATAITEM = "&{";
		const string CLOSINGDATAITEM = "}&";

		const string EXPORTMSGDONE = "File successfully exported and Passage Express launched.";
		const string EXPORTMSGERROR = "File successfully exported.  Launch Passage Express and import the file.";
		const string AUTHOR = "Heritage Export Team";

		/// <summary>
		/// Current nesting depth. StartObject raises it and CloseObject lowers it, so balanced
		/// calls bring it back to zero.
		/// </summary>
		private int indent;


		/// <summary>
		/// Builds one tab per nesting level, so a depth of 2 gives two tabs.
		/// </summary>
		private string IndentTabs()
		{
			string s;
			int x1;

			s = ""; 
			for(x1 = 1; x1 <= indent; x1++)
				s = s + "\t";
			return s;
		}

		private void WriteTime(string s)
		{
			int currentTime;

			currentTime = Environment.TickCount;
			startingTime = Environment.TickCount;
	}
		

		/// <summary>
		/// The opening line is written at the current depth before the increment, so the object's
		/// fields are indented one level deeper.
		/// </summary>
		private void StartObject(string s)
		{
	
			file.WriteLine(IndentTabs() + OPENINGTAG +  s);
			indent++;
		}

		private void CloseObject(string s)
		{

			// The decrement comes first, so the closing line lines up with its opening line.
			indent--;
			file.WriteLine(IndentTabs() + s + CLOSINGTAG );
		}

		private void WriteField(string fieldName, string fieldValue)
		{
			// Null or empty values produce no line at all, so a reader cannot tell an empty field
			// from a missing one.
			if(fieldValue!= "" && fieldValue!= null)
			{
                // Each umlaut and the sharp s are replaced by a two-letter ASCII spelling, so
                // "Käse" becomes "Kaese".
                fieldValue = fieldValue.Replace("ä", "ae"); //  $E4	ASCII 228
                fieldValue = fieldValue.Replace("Ä", "Ae"); //  $C4	ASCII 196

                fieldValue = fieldValue.Replace("ö", "oe"); //  $F6	ASCII 246
                fieldValue = fieldValue.Replace("Ö", "Oe"); //  $D6	ASCII 214

                fieldValue = fieldValue.Replace("ü", "ue"); //  $FC	ASCII 252
                fieldValue = fieldValue.Replace("Ü", "Ue"); //  $DC	ASCII 220
                fieldValue = fieldValue.Replace("ß", "ss"); //  $DF	ASCII 223

				file.WriteLine(IndentTabs() + fieldName + " " + OPENINGDATAITEM + fieldValue + CLOSINGDATAITEM);
				
			}

		}

	}

}
