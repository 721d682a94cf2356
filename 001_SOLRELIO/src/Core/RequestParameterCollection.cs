using System.Collections.Generic;

namespace SOLRELIO.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// 
    /// </summary>
    public class RequestParameterCollection : List<IParameter>
    { }
}
