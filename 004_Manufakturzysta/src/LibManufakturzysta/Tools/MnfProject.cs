using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace LibManufakturzysta.Tools
{
	/// <summary>
	/// Serialized with BinaryFormatter, which stores the private fields by name, so renaming or
	/// retyping a field stops older project files from loading.
	/// </summary>
	[Serializable]
	public class MnfProject
		// klasa służąca do importu i exportu projektu z pliku
		// nazwy plików są przechowane RELATYWNIE!
	{
		/// <summary>
		/// Stored in the project file even though nothing shown reads it.
		/// </summary>
		private int sentencesNumber = 0;	//rezerwowe 
		private DefaultFormType defaultForm = DefaultFormType.None;	//rezerwowe

		private string name;
		public string Name
		{	//nazwa projektu
			get { return name; }
			set { name = value; }
		}
		private string projectFileName;
		public string ProjectFileName
		{	//nazwa pliku projektu (mnf)
			get { return projectFileName; }
			set { projectFileName = value; }
		}
		private string document;
		public string Document
		{	// plik dokumentu
			get { return document; }
			set { document = value; }
		}
		private string taggedFileName;
		public string TaggedFileName
		{	//plik z zdaniami otagowanymi 
			get { return taggedFileName; }
			set { taggedFileName = value; }
		}
		private List<string> schemaFileNames;
		public List<string> SchemaFileNames
		{	//plik z schematami 
			get { return schemaFileNames; }
			set { schemaFileNames = value; }
		}
		private Dictionary<string, List<string>> annotationFileNames;
		public Dictionary<string, List<string>> AnnotationFileNames
		{	//plik z annotacjami podzielony na zdania
			get { return annotationFileNames; }
			set { annotationFileNames = value; }
		}
		#region save
		// zapis projektu
		
		public static MnfProject CurrentProject = null;
		
		/*	UWAGA - jest problem z zapisem -relatywnie- należy o tym pamiętać i wołać funkcje serializacji i deserializacji TYLKO w momencie wybierania akcji syn, import itp.
		 * Ewentualnie wołać zaraz po imporcie pliku lub przed np laczeniem zdan, annotacji po to aby dane w pamięci były aktualne, gdyż jak TaggedFileName odwołuje się do samego siebie
		 * to gdzieś po drodze może się narobić bałagan w pamieci nalezy dbać o poprawność danych zwłaszca jak strings są relatywne!*/
		public MnfProject()
		{
			schemaFileNames = new List<string>();	//zerowanie pliku z schemaFileNames
			annotationFileNames = new Dictionary<string, List<string>>(); //zerowanie słownika z annotationFileNames
		}
		// konstruktor
		public MnfProject(string name, string projectFileName)
		{
			schemaFileNames = new List<string>();	//zerowanie pliku z schemaFileNames
			annotationFileNames = new Dictionary<string, List<string>>(); //zerowanie słownika z annotationFileNames
			this.name = name;	//wpisanie nazwy
			this.projectFileName = projectFileName; //ustawienie aktualnej nazwy pliku
		}
		/// <summary>
		/// Relative paths in the project are resolved against this directory, so ProjectFileName
		/// must be set before any path conversion.
		/// </summary>
		public string GetProjectDirectory()
		{
			return Path.GetDirectoryName(this.ProjectFileName);
		}
		/// <summary>
		/// Converts the stored paths to relative in place, writes the file, then converts them
		/// back, so the caller's object ends with absolute paths again.
		/// </summary>
		public static void SerializeProject(MnfProject project)	//serializacja projektu do pliku
		{
			string directory = project.GetProjectDirectory();

			project.TaggedFileName = PathTransform.AbsoluteToRelative(project.TaggedFileName, directory);
			project.Document = PathTransform.AbsoluteToRelative(project.Document, directory);

			for (int i = 0; i < project.SchemaFileNames.Count; i++)
				project.SchemaFileNames[i] = PathTransform.AbsoluteToRelative(project.SchemaFileNames[i], directory);

			// Dictionary keys cannot be replaced in place, so a relative copy is built, and the
			// original absolute dictionary is kept in temp and put back after writing.
			Dictionary<string, List<string>> temp = project.AnnotationFileNames;
			Dictionary<string, List<string>> new_name = new Dictionary<string,List<string>>();
			List<string> value;
			foreach (KeyValuePair<string, List<string>> pair in project.AnnotationFileNames)
			{
				value = new List<string>();
				foreach(string val in pair.Value)
					value.Add(PathTransform.AbsoluteToRelative(val, directory));

				new_name.Add(PathTransform.AbsoluteToRelative(pair.Key, directory), value);
			}
			project.AnnotationFileNames = new_name;

			// false overwrites an existing project file instead of appending to it.
			StreamWriter sr = new StreamWriter(project.ProjectFileName, false);
			BinaryFormatter serializer = new BinaryFormatter();
			serializer.Serialize(sr.BaseStream, project);
			sr.Close();

			project.TaggedFileName = PathTransform.RelativeToAbsolute(project.TaggedFileName, project.GetProjectDirectory());
			project.Document = PathTransform.RelativeToAbsolute(project.Document, project.GetProjectDirectory());

			for (int i = 0; i < project.SchemaFileNames.Count; i++)
				project.SchemaFileNames[i] = PathTransform.RelativeToAbsolute(project.SchemaFileNames[i], project.GetProjectDirectory());

			project.AnnotationFileNames = temp;
		}
		/// <summary>
		/// Lets a project file hold only the types that SerializeProject writes.
		/// </summary>
		class ProjectBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Matched by full type name only, ignoring the assembly. A new field of any other
				// type, including a different dictionary comparer, will be rejected on load until
				// its type is listed here.
				foreach (Type type in new Type[] { typeof(MnfProject), typeof(DefaultFormType), typeof(List<string>), typeof(Dictionary<string, List<string>>), typeof(KeyValuePair<string, List<string>>), typeof(KeyValuePair<string, List<string>>[]), EqualityComparer<string>.Default.GetType() })
					if (type.FullName == typeName)
						return type;
				throw new SerializationException("Niedozwolony typ w pliku projektu: " + typeName);
			}
		}
		/// <summary>
		/// Paths are resolved against the folder the file is read from, not the folder it was saved
		/// in, so a moved project folder still resolves.
		/// </summary>
		static public MnfProject DeserializeProject(string fileName)	//deserializacja klasy projektu z podanego pliku
		{
			StreamReader sr = new StreamReader(fileName);
			// This instance is discarded; the deserialized object replaces it.
			MnfProject project = new MnfProject();
			BinaryFormatter serializer = new BinaryFormatter();
			serializer.Binder = new ProjectBinder();

			project = (MnfProject)serializer.Deserialize(sr.BaseStream);
			sr.Close();

			string directory = Path.GetDirectoryName(fileName);

			// Must come before the conversions below, because GetProjectDirectory reads
			// ProjectFileName.
			project.ProjectFileName = fileName;
			project.TaggedFileName = PathTransform.RelativeToAbsolute(project.TaggedFileName, project.GetProjectDirectory());
			project.Document = PathTransform.RelativeToAbsolute(project.Document, project.GetProjectDirectory());

			for (int i = 0; i < project.SchemaFileNames.Count; i++)
				project.SchemaFileNames[i] = PathTransform.RelativeToAbsolute(project.SchemaFileNames[i], project.GetProjectDirectory());

			Dictionary<string, List<string>> temp = project.AnnotationFileNames;
			Dictionary<string, List<string>> new_name = new Dictionary<string, List<string>>();
			List<string> value;
			foreach (KeyValuePair<string, List<string>> pair in project.AnnotationFileNames)
			{
				value = new List<string>();
				foreach (string val in pair.Value)
					value.Add(PathTransform.RelativeToAbsolute(val, directory));

				new_name.Add(PathTransform.RelativeToAbsolute(pair.Key, directory), value);
			}
			project.AnnotationFileNames = new_name;			
			return project;
		}
		
		#endregion

		public int SentencesNumber
		{
			get { return sentencesNumber; }
			set { sentencesNumber = value; }
		}

		public DefaultFormType DefaultForm
		{
			get { return defaultForm; }
			set { defaultForm = value; }
		}
	}
}
