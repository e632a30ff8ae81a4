/*
 * Renders the dictionary's own entries as HTML. RenderContent formats each key/value pair with
 * DictionnaryItemTemplate through SmartFormat, one line per entry. GetHTMLScope pairs that text
 * with the header, and ToHTML fills DictionnaryTemplate from that scope. The templates are read
 * from the properties at render time, so they can be changed between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SmartFormat;

namespace drarovel.Diagnosis
{
	/// <summary>
	/// Serialize a dictionnary to HTML
	/// </summary>
	/// <typeparam name="TKey"></typeparam>
	/// <typeparam name="TValue"></typeparam>
	class HTMLDictionnary<TKey,TValue> : Dictionary<TKey,TValue>,IHTMLRenderer
	{

		private String _DictionnaryHeader;
		private String _DictionnaryTemplate;
		private String _DictionnaryItemTemplate;

		public String DictionnaryHeader
		{
			get { return _DictionnaryHeader; }
			set { _DictionnaryHeader = value; }
		}

		public String DictionnaryTemplate
		{
			get { return _DictionnaryTemplate; }
			set { _DictionnaryTemplate = value; }
		}

		public string HTMLTemplate
		{
			get { return DictionnaryTemplate; }
		}

		public String DictionnaryItemTemplate
		{
			get { return _DictionnaryItemTemplate; }
			set { _DictionnaryItemTemplate = value; }
		}

		public String RenderContent()
		{
			StringBuilder s = new StringBuilder();

			// Entries come out in the Dictionary's enumeration order, which is not sorted by key.
			foreach (KeyValuePair<TKey,TValue> kv in this)
			{
				// The whole KeyValuePair is the format argument, so the item template reads its
				// Key and Value properties.
				s.AppendLineSmart(DictionnaryItemTemplate, kv);
			}

			return s.ToString();
		}

		public object GetHTMLScope()
		{
			// Anonymous object giving DictionnaryTemplate the ListHeader and ListContent names.
			return new { ListHeader = DictionnaryHeader, ListContent = this.RenderContent() };
		}

		public string ToHTML()
		{
			return Template.RenderTemplate(DictionnaryTemplate, this.GetHTMLScope());
		}
	}
}
