// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
namespace SharpKml.Dom
{
    public abstract class TimePrimitive : KmlObject
    {
    }
}
