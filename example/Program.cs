// Does Family Tree Maker's part for the Passage Express export plug-in: shows its menu entry, takes the save path
// in place of the save-file dialog and hands PerformExport a small family tree in place of the open file.
using System;
using FamilyTreeMakerStandIn;
using MyFamily.FTM.Plugins.External;
using MyFamily.Shared.Interfaces;
using PassageExpressPlugin;

namespace ExportExample
{
	public class Program
	{
		static void Main(string[] args)
		{
			ISupportsFileExport plugin = new PEPluginClass();
			Console.WriteLine("Export menu: " + plugin.DisplayName + " - " + plugin.DisplayDescription);
			// With no argument the plug-in's own default file name stands in for the path the
			// save-file dialog would return.
			string path = args.Length > 0 ? args[0] : plugin.PluginSettings.FileName;
			FileOperationResults result = plugin.PerformExport(SampleTree(), path);
			Console.WriteLine("Success: " + result.Success);
			Console.WriteLine(result.Messsage);
		}

		// parents and a child, with birth, death, name and sex facts, a photo and a letter
		public static DataService SampleTree()
		{
			DataService tree = new DataService { FileName = "Mueller.ftm", MediaDirectory = "Mueller Media" };
			Media photo = new Media { ID = 1, Caption = "Hans at work", Date = "1930", Filename = "hans.jpg" };
			// Fields left unset here must be left out of the export, since the tests reject any
			// empty "&{}&" value.
			Media letter = new Media { ID = 2, Caption = "Letter", Description = "To Grete", Filename = "letter.pdf" };
			tree.Media.Add(photo);
			tree.Media.Add(letter);
			// Each Person constructor adds the person to tree.People, so creation order (Hans,
			// Grete, Otto) is the order the people are exported in.
			Person hans = new Person(tree) { ID = 1, PID = 101, Sex = "Male", Photo = photo, Name = new PersonName { GivenName = "Hans", FamilyName = "Müller" } };
			// The non-ASCII letters in these names and places are there for the tests, which
			// expect them spelled out in ASCII (Müller as Mueller, Weiß as Weiss).
			Person grete = new Person(tree) { ID = 2, PID = 102, Sex = "Female", Spouse = hans, Name = new PersonName { GivenName = "Grete", FamilyName = "Weiß" } };
			// Otto becomes a child of Hans and Grete only through Father and Mother, since
			// GetChildren searches the tree for them.
			Person otto = new Person(tree) { ID = 3, PID = 103, Sex = "Male", Father = hans, Mother = grete, Name = new PersonName { GivenName = "Otto", FamilyName = "Müller", NameSuffix = "Jr." } };
			// Hans's spouse is set only here because Grete did not exist when Hans was created.
			hans.Spouse = grete;
			hans.Media.Add(photo);
			grete.Media.Add(letter);
			// Fact IDs are unique across the whole tree because the tree's Facts joins every
			// person's facts. The tests expect Hans's list to hold only facts 3 and 4, without
			// these Name and Sex facts.
			hans.Facts.Add(new Fact { ID = 1, Type = "Name", Text = "Hans Müller" });
			hans.Facts.Add(new Fact { ID = 2, Type = "Sex", Text = "Male" });
			hans.Facts.Add(new Fact { ID = 3, Type = "Birth", Date = "12 May 1901", Place = "Köln" });
			hans.Facts.Add(new Fact { ID = 4, Type = "Death", Date = "3 Jan 1970", Place = "Bonn" });
			otto.Facts.Add(new Fact { ID = 5, Type = "Birth", Date = "1 Aug 1935", Place = "Bonn" });
			otto.Facts.Add(new Fact { ID = 6, Type = "Occupation", Text = "Bäcker" });
			tree.CurrentPerson = otto;
			tree.HomePerson = hans;
			return tree;
		}
	}
}
