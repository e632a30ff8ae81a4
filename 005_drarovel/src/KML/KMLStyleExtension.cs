/*
 * Builds a relative "#Id" URI for any KML object, used to link placemarks and style maps to
 * styles.
 */
using System;
using SharpKml.Dom;
using SharpKml.Base;

namespace drarovel.KML
{
	public static class KMLStyleExtension
	{
		public static Uri GetIdUri(this KmlObject s)
		{
			if (s == null)
			{
				throw new ArgumentNullException("s", "this argument is null");
			}
			return new Uri(Template.Format("#{0}", s.Id), UriKind.Relative);
		}
	}
}
