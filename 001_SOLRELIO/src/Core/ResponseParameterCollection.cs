namespace SOLRELIO.Core
{
    using System.Collections.Generic;

    /// <summary>
    /// 
    /// </summary>
    public class ResponseParameterCollection : List<IParameter>
    { }
}
