// Stand-in for Passage Express: takes the import file from its command line and says what it holds.
using System;
using System.IO;

namespace PassageExpress
{
	class Program
	{
		static void Main(string[] args)
		{
			int people = 0, facts = 0, media = 0;
			foreach(string line in File.ReadAllLines(args[0]))
			{
				string tag = line.Trim();
				if(tag == "!~{Person")
					people++;
				else if(tag == "!~{Fact")
					facts++;
				else if(tag == "!~{MediaFile")
					media++;
			}
			Console.WriteLine("Passage Express: " + args[0] + " holds " + people + " people, " + facts + " facts and " + media + " media files.");
		}
	}
}
