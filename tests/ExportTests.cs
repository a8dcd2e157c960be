/*
 * Tests export the example's sample tree with the Passage Express plug-in and check the written
 * file and the result message. The shared Export helper controls the InstalledPath registry value
 * under the current user, then exports over a placeholder file in a fresh temporary folder. It
 * returns the file's text with line endings turned into "\n". One test leaves InstalledPath unset
 * and checks the file's sections, ID lists and transliterated names; the other sets it and expects
 * the launch message.
 */
using System;
using System.IO;
using Microsoft.Win32;
using MyFamily.FTM.Plugins.External;
using Xunit;

namespace PassageExpressPlugin.Tests
{
	// Every test that sets or depends on the registry stays in this class: xunit runs classes in parallel.
	public class ExportTests
	{
		/// <summary>
		/// The key is relative to HKEY_CURRENT_USER, and InstalledPath is the only value the tests
		/// write under it.
		/// </summary>
		const string KEY = @"Software\VB and VBA Program Settings\Passage Express\Passage Express";

		// exports the example's tree over an old file of PluginSettings.FileName, with InstalledPath set or, when null, not set
		static FileOperationResults Export(string installedPath, out string text)
		{
			// Passing false means no exception when the key is missing, and clearing first removes
			// any value left by an earlier run, so a null installedPath really means unset.
			Registry.CurrentUser.DeleteSubKeyTree(KEY, false);
			if(installedPath != null)
				Registry.CurrentUser.CreateSubKey(KEY).SetValue("InstalledPath", installedPath);
			ISupportsFileExport plugin = new PEPluginClass();
			// A random folder name gives each export its own directory while the file keeps the
			// plug-in's default name.
			string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(path);
			path = Path.Combine(path, plugin.PluginSettings.FileName);
			// The placeholder lets the StartsWith check below prove the export replaced the file's
			// content rather than leaving or appending to it.
			File.WriteAllText(path, "old export");
			FileOperationResults result = plugin.PerformExport(ExportExample.Program.SampleTree(), path);
			Registry.CurrentUser.DeleteSubKeyTree(KEY, false);
			// With "\r\n" turned into "\n", the expected strings match whichever line ending the
			// export writes.
			text = File.ReadAllText(path).Replace("\r\n", "\n");
			return result;
		}

		[Fact]
		public void ExportWritesTheTreeAndAsksForPassageExpressWhenItIsNotInstalled()
		{
			string text;
			FileOperationResults result = Export(null, out text);
			Assert.True(result.Success);
			Assert.Equal("File successfully exported.  Launch Passage Express and import the file.", result.Messsage);
			Assert.StartsWith("!~{General\n\tWhichProgram &{Family Tree Maker}&\n", text);
			Assert.Contains("\tData Filename &{Mueller.ftm}&\n\tData Filename Title &{Family Tree Maker File}&\n\tCurrent Person &{Otto Mueller}&\n\tHome Person &{Hans Mueller}&\n\tMedia Directory &{Mueller Media}&\n", text);
			Assert.Contains("General}~!\n!~{Media\n\t!~{MediaFile\n\t\tCaption &{Hans at work}&\n\t\tDate &{1930}&\n\t\tFilename &{hans.jpg}&\n\t\tID &{1}&\n\tMediaFile}~!\n", text);
			// Hans has facts 1 to 4, yet only ~3~4 are expected, so the Name and Sex facts stay
			// out of his Facts list; Children lists Otto's ID 3 through GetChildren.
			Assert.Contains("Media}~!\n!~{People\n\t!~{Person\n\t\tID &{1}&\n\t\tMedia &{~1}&\n\t\tFacts &{~3~4}&\n\t\tSpouseID &{2}&\n\t\tPhotoID &{1}&\n\t\tBirth &{3}&\n\t\tDeath &{4}&\n\t\tFamilyName &{Mueller}&\n\t\tGivenName &{Hans}&\n\t\tSex &{Male}&\n\t\tPID &{101}&\n\t\tIs Dead &{True}&\n\t\tChildren &{~3}&\n\tPerson}~!\n", text);
			Assert.Contains("\t\tFatherID &{1}&\n\t\tMotherID &{2}&\n\t\tBirth &{5}&\n\t\tFamilyName &{Mueller}&\n\t\tGivenName &{Otto}&\n\t\tNameSuffix &{Jr.}&\n", text);
			// Weiß must appear as Weiss, as Müller becomes Mueller and Köln Koeln.
			Assert.Contains("\t\tFamilyName &{Weiss}&\n", text);
			Assert.Contains("People}~!\n!~{Facts\n\t!~{Fact\n\t\tID &{3}&\n\t\tDate &{12 May 1901}&\n\t\tPlace &{Koeln}&\n\t\tType &{Birth}&\n\tFact}~!\n", text);
			Assert.EndsWith("\t!~{Fact\n\t\tID &{6}&\n\t\tText &{Baecker}&\n\t\tType &{Occupation}&\n\tFact}~!\nFacts}~!\n", text);
			// The letter has no Date and the photo no Description, and no empty value may appear
			// for them.
			Assert.DoesNotContain("&{}&", text);
		}

		[Fact]
		public void ExportLaunchesPassageExpressFromItsInstalledPath()
		{
			string text;
			// The test's own base directory serves as InstalledPath, and a different success
			// message is expected than when the value is unset.
			FileOperationResults result = Export(AppDomain.CurrentDomain.BaseDirectory, out text);
			Assert.True(result.Success);
			Assert.Equal("File successfully exported and Passage Express launched.", result.Messsage);
		}
	}
}
