using System.Collections.Generic;

namespace Tools.DataBaseList
{
    /// <summary>
    /// A titled list of strings shown by DBListControl.
    /// </summary>
    public interface IDbList
    {
        string Title();
        List<string> Gets();
    }
}
