/*
 * Ties an Annotation to a word range From..To, which is kept in a Point with X as From and Y as
 * To, and holds a list of attribute-value sets for it. The UpdateRange methods shift or trim the
 * range when words are inserted, deleted or merged, and raise the events only when the range
 * changed. Comparison sorts by the annotation's priority, then by From. XML reading looks the
 * annotation up by name in Annotation.Annotations, so that list must be filled before any use is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Manufakturzysta
{
	public class AnnotationUse : IComparable, IEquatable<AnnotationUse>, IXmlSerializable
	{
		#region delegates

		/// <summary>
		/// Raised by UpdateRangeOnWordsInsertion with the insertion index and word count, only when
		/// From or To moved.
		/// </summary>
		public delegate void WordsInsertedDelegate(AnnotationUse annUse,int index, int count);
		public event WordsInsertedDelegate AfterWordsInserted = null;

		/// <summary>
		/// Raised by deletion and merge updates with the inclusive range of words removed.
		/// </summary>
		public delegate void WordsDeletionDelegate(AnnotationUse annUse,int start_index, int end_index);
		public event WordsDeletionDelegate AfterWordsDeletion = null;

		#endregion

		/// <summary>
		/// Values of each attribute indicated by this AnnotationUse.
		/// </summary>
		private List<Dictionary<Annotations.Attribute, string>> attributeValueSets = new List<Dictionary<Annotations.Attribute,string>>();
		public List<Dictionary<Annotations.Attribute, string>> AttributeValueSets
		{
			get { return this.attributeValueSets; }
		}

		public int AttributesValueSetsCount
		{
			get { return attributeValueSets.Count; }
		}

		/// <summary>
		/// Only for deserialization purpose.
		/// </summary>
		private string version = "1";
		public string Version
		{
			get { return version;}
			set { version = value; }
		}

		/// <summary>
		/// Every attribute user via this AnnotationUse.
		/// Dictionary: Key = attribute's name, Value = attribute's value requested by this AnnotationUse
		/// </summary>
		public Dictionary<string, string> Attributes = new Dictionary<string, string>();
		public string tooltip = null;

		private Annotation annotation;
		public Annotation Annotation
		{
			get { return this.annotation; }
			set { this.annotation = value; }
		}

		private Point range;
		public int From
		{
			get	{ return this.range.X; }
			set { this.range.X = value; }
		}
		public int To
		{
			get { return this.range.Y; }
			set { this.range.Y = value; }
		}

		public AnnotationUse()
		{}

		public AnnotationUse(Annotation annotation, int from, int to)
		{
			this.annotation = annotation;
			this.range.X = from;
			this.range.Y = to;
		}

		
		/// <summary>
		/// Builds a set that maps every attribute of Annotation to an empty string, so Annotation
		/// must be set first.
		/// </summary>
		public void AddAttributesSet()
		{
			Dictionary<Annotations.Attribute, string> set = new Dictionary<Annotations.Attribute,string>();
			foreach (Annotations.Attribute attribute in Annotation.Attributes)
				set.Add(attribute, "");

			attributeValueSets.Add(set);
		}

		/// <summary>
		/// An index out of range is ignored, not reported.
		/// </summary>
		public void RemoveAttributesSet(int index)
		{
			if (index >= 0 && index < AttributesValueSetsCount)
				attributeValueSets.RemoveAt(index);
		}

		/// <summary>
		/// Any end at or after index moves by count, so inserting inside the range widens it. For
		/// example, with range 3..5, inserting 2 words at 4 gives 3..7, and inserting at 3 gives
		/// 5..7.
		/// </summary>
		public void UpdateRangeOnWordsInsertion(int index, int count)
		{
			bool updated = false;
			if (From >= index){	
				From += count;
				updated = true;
			}
			if ( To >= index ) {
				To += count;
				updated = true;
			}

			if (updated && AfterWordsInserted != null) {
				AfterWordsInserted(this, index, count);
			}
		}

		/// <summary>
		/// Treats start_index..end_index as inclusive. With range 5..8: deleting 1..2 (count 2)
		/// gives 3..6; deleting 6..7 gives 5..6; deleting 3..6 moves From back by 2 and To by 4,
		/// giving 3..4; deleting 7..10 cuts To to 6. A deletion wholly after To changes nothing and
		/// raises no event.
		/// </summary>
		public void UpdateRangeOnWordsDeletion(int start_index, int end_index)
		{ 
			bool updated = false;
			int count = end_index - start_index + 1;
			
			if (end_index < From) {	// ann is after deleted words
				From -= count;
				To -= count;
				updated = true;
			}			
			else if (start_index >= From && start_index <= To && end_index >= From && end_index <= To) {
				// ann contains fully deleted part
				To -= count;
				updated = true;
			}
			else
			{
				int new_count, len;
				if (start_index < From && end_index >= From) {	// ann starts after deletion
					new_count = From - start_index;
					len = count;
					From -= new_count;
					To -= len;
					updated = true;
				}
				else if (start_index <= To && end_index > To) {	// ann contains part of deletion
					To = start_index - 1;
					updated = true;
				}
			}

			if ( updated && AfterWordsDeletion != null ) {
				AfterWordsDeletion(this, start_index, end_index);
			}
		}
		/// <summary>
		/// Words start_index..end_index become one word at start_index, so end_index - start_index
		/// words vanish. With merge 2..4: range 6..9 gives 4..7, range 3..4 gives 2..2, range 1..6
		/// gives 1..4, and range 3..6 gives 2..4. The event reports start_index+1..end_index, the
		/// words that disappeared.
		/// </summary>
		public void UpdateRangeOnWordsMerge(int start_index, int end_index)
		{
			 bool updated = true;
			 int count;
 			 if (end_index < From) {	// ann is after deleted words
				 count = end_index - start_index;
				From -= count;
				To -= count;
			}			
			else if (From >= start_index && From <= end_index && To >= start_index && To <= end_index) {
				// ann contains fully inserted words
				From = start_index;
				To = start_index;
			}
			else if (From < start_index && To > end_index) {
				// ann contains entire words that were merged
				To -= (end_index - start_index);
			}
			else if (From <= end_index && To > end_index) {
				From = start_index;
				To -= (end_index - start_index);
			}
			else updated = false;

			if ( updated && AfterWordsDeletion != null ) {
				AfterWordsDeletion(this, start_index + 1, end_index);
			}
	}
		public void MoveLeft()
		{
			this.range.X -= 1;
			this.range.Y -= 1;
		}
		public void MoveRight()
		{
			this.range.X += 1;
			this.range.Y += 1;
		}
		
		public void ExpandLeft()
		{
			this.range.X -= 1;
		}

		public void ExpandRight()
		{
			this.range.Y += 1;
		}
		
		/// <summary>
		/// Moves From only while the range spans more than one word, so From never passes To.
		/// </summary>
		public void ShrinkLeft()
		{
			if (this.range.Y - this.range.X > 0 )
			    this.range.X += 1;
		}
		
		/// <summary>
		/// The same guard as ShrinkLeft keeps at least one word in the range.
		/// </summary>
		public void ShrinkRight()
		{
			if (this.range.Y - this.range.X > 0 )
			this.range.Y -= 1;
		}

		/// <summary>
		/// Compares the annotation by reference together with both range ends; for objects of
		/// another type it falls back to base equality.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj != null && obj.GetType() == this.GetType())
			{
				bool result = true;
				result &= ((AnnotationUse)obj).annotation == this.annotation;
				result &= ((AnnotationUse)obj).From == this.From;
				result &= ((AnnotationUse)obj).To == this.To;
				return result;
			}
			else
				return base.Equals(obj);
		}

		
		public bool Equals(string annotationName, int from, int to)
		{
			return annotation.Name.Equals(annotationName)
				   && From == from
				   && To == to;
		}

		/// <summary>
		/// Casts obj without a check, so a non-AnnotationUse argument throws. Uses with equal
		/// priority are ordered by start word.
		/// </summary>
		public int CompareTo(object obj)
		{
			int result = this.Annotation.Priority.CompareTo(((AnnotationUse)obj).Annotation.Priority);
			if (result == 0)
				result = this.From.CompareTo(((AnnotationUse)obj).From);
			return result;
		}

		/// <summary>
		/// Unlike Equals(object), this matches annotations by Name rather than by reference.
		/// </summary>
		bool IEquatable<AnnotationUse>.Equals(AnnotationUse other)
		{
			if (other.From == From && other.To == To && other.Annotation.Name == annotation.Name)
				return true;
			else
				return false;
		}

		#region Serialization
		public XmlSchema GetSchema()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// The annotation must be resolved before the val elements are read, because
		/// LoadAttributesValues matches attribute names against it.
		/// </summary>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			string name = reader.GetAttribute("name");
			this.range.X = int.Parse(reader.GetAttribute("from"));
			this.range.Y = int.Parse(reader.GetAttribute("to"));
			this.annotation = Annotation.Annotations.Find(delegate(Annotation a) { return a.Name == name; });
			
			if (reader.ReadToDescendant("val"))
			{
				do 
				{
					LoadAttributesValues(reader);
				} while (reader.ReadToNextSibling("val"));
			}
		}

		public void LoadListOfAttributes(XmlReader reader)
		{
			if (reader.ReadToDescendant("val"))
			{
				do 
				{
					LoadAttributesValues(reader);
				} while (reader.ReadToNextSibling("val"));
			}
		}

		/// <summary>
		/// Reads one val element into a new set. Each attribute text is split at its first colon
		/// only, so "a:b:c" gives the name "a" and the value "b:c". A name not found among the
		/// annotation's attributes gets a new string-typed Attribute.
		/// </summary>
		private void LoadAttributesValues(XmlReader reader)//wczytanie pojedyńczej wartości dla atrybutu
		{
			XmlReader tmp_reader = reader.ReadSubtree();
			if (tmp_reader.ReadToDescendant("attribute"))
			{
				Dictionary<Annotations.Attribute, string> av = new Dictionary<Annotations.Attribute, string>();
				do 
				{
					string attribute_value = tmp_reader.ReadString();
					string[] s = attribute_value.Split(new char[] { ':' }, 2);
					int index = Annotation.Attributes.FindIndex(delegate(Annotations.Attribute a) { return a.Name == s[0]; });
					if (index >= 0)
						av.Add(Annotation.Attributes[index], s[1]);
					else
						av.Add(new Annotations.Attribute(s[0], "string"), s[1]);
					
				} while (tmp_reader.ReadToNextSibling("attribute"));
				tmp_reader.ReadEndElement();
				attributeValueSets.Add(av);
			}
			
			
		}
		
		/// <summary>
		/// Writes the same name/from/to and val/attribute "name:value" layout that ReadXml parses.
		/// Empty sets are skipped, so they are not restored on reading.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("name", this.Annotation.Name);
			writer.WriteAttributeString("from", XmlConvert.ToString(this.From));
			writer.WriteAttributeString("to", XmlConvert.ToString(this.To));
			for (int i = 0; i < AttributesValueSetsCount; ++i)
			{
				if (this.attributeValueSets[i].Count > 0)
				{
					writer.WriteStartElement("val");
					foreach (KeyValuePair<Manufakturzysta.Annotations.Attribute, string> a in this.attributeValueSets[i])
					{
						writer.WriteStartElement("attribute");
						writer.WriteString((a.Key.Name+":"+a.Value));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
			}
		}
		#endregion


	}
}
