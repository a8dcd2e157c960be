// Stand-in for the family tree that Family Tree Maker holds open and hands to an export plug-in: plain in-memory classes.
using System.Collections.Generic;
using MyFamily.Shared.Interfaces;

namespace FamilyTreeMakerStandIn
{
	public class DataService : IDataService, IMediaContainer
	{
		public string FileName { get; set; }
		public IPerson CurrentPerson { get; set; }
		public IPerson HomePerson { get; set; }
		public string MediaDirectory { get; set; }
		public EntityList<IPerson> People { get; } = new EntityList<IPerson>();
		public EntityList<IMedia> Media { get; } = new EntityList<IMedia>();

		// every fact of every person in the tree
		public EntityList<IFact> Facts
		{
			get
			{
				EntityList<IFact> facts = new EntityList<IFact>();
				foreach(IPerson person in People)
					facts.AddRange(((IFactContainer)person).Facts);
				return facts;
			}
		}
	}

	public class Person : IPerson, IMediaContainer, IFactContainer
	{
		DataService tree;

		// a new person joins the tree's people
		public Person(DataService tree)
		{
			this.tree = tree;
			tree.People.Add(this);
		}

		public int ID { get; set; }
		public int PID { get; set; }
		public PersonName Name { get; set; }
		public string Sex { get; set; }
		public IPerson Father { get; set; }
		public IPerson Mother { get; set; }
		public IPerson Spouse { get; set; }
		public IMedia Photo { get; set; }
		public EntityList<IMedia> Media { get; } = new EntityList<IMedia>();
		public EntityList<IFact> Facts { get; } = new EntityList<IFact>();
		public IFact Birth { get { return FindFact("Birth"); } }
		public IFact Death { get { return FindFact("Death"); } }
		public bool IsDead { get { return Death != null; } }

		// the people of the tree whose father or mother this person is
		public IList<IChild> GetChildren()
		{
			List<IChild> children = new List<IChild>();
			foreach(IPerson person in tree.People)
				if(person.Father == this || person.Mother == this)
					children.Add(new Child(person));
			return children;
		}

		public override string ToString()
		{
			return Name.GivenName + " " + Name.FamilyName;
		}

		private IFact FindFact(string type)
		{
			foreach(IFact fact in Facts)
				if(fact.Type == type)
					return fact;
			return null;
		}
	}

	public class Fact : IFact
	{
		public int ID { get; set; }
		public string Type { get; set; }
		public string Date { get; set; }
		public string Place { get; set; }
		public string Text { get; set; }
	}

	public class Media : IMedia
	{
		public int ID { get; set; }
		public string Caption { get; set; }
		public string Date { get; set; }
		public string Description { get; set; }
		public string Filename { get; set; }
	}

	public class Child : IChild
	{
		public Child(IPerson person)
		{
			Person = person;
		}

		public IPerson Person { get; private set; }
	}
}
