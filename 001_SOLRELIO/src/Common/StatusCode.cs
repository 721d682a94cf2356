/*
 * Wraps an integer result code with an optional message, a spec-level error code and a
 * classification. It converts implicitly from int and explicitly to uint, so codes move between
 * numeric and object form. Zero means good: IsGood, IsError, Good and Bad all follow that rule,
 * and the comparison operators look only at the numeric code. ObjectRegistry, in the same file, is
 * a process-wide static registry over one CompactContainer for registering, finding and removing
 * named component instances.
 */
using System;
using System.Collections.Generic;

namespace SOLRELIO.Common
{
    /// <summary>
    /// Represents a status code.
    /// </summary>
    public class StatusCode
    {
        /// <summary>
        /// Holds Code
        /// </summary>
        int _Code;

        /// <summary>
        /// Holds Message
        /// </summary>
        string _Message;

        /// <summary>
        /// Holds SpecCode
        /// </summary>
        int _SpecErrorCode;

        /// <summary>
        /// Holds Classification
        /// </summary>
        private string _Classification;

        /// <summary>
        /// Gets or sets the Code
        /// </summary>
        public int Code
        {
            get { return _Code; }
            set { _Code = value; }
        }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        /// <summary>
        /// Gets or sets the special error code.
        /// </summary>
        public int SpecErrorCode
        {
            get { return _SpecErrorCode; }
            set { _SpecErrorCode = value; }
        }

        /// <summary>
        /// Gets or sets the classification.
        /// </summary>
        public string Classification
        {
            get { return _Classification; }
            set { _Classification = value; }
        }

        /// <summary>
        /// Initializes a new instance of the StatusCode class.
        /// </summary>
        public StatusCode()
        {

        }

        /// <summary>
        /// Initializes a new instance of the StatusCode class.
        /// </summary>
        /// <param name="code">Status code.</param>
        public StatusCode( int code )
        {
            _Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the StatusCode class.
        /// </summary>
        /// <param name="code">Error code.</param>
        /// <param name="message">Warning/error message string.</param>
        public StatusCode( int code , String message )
        {
            _Code = code;
            _Message = message;
        }

        /// <summary>
        /// Initializes a new instance of the StatusCode class.
        /// </summary>
        /// <param name="errDefn">An instance of ErrorDefinition.</param>
        public StatusCode( ErrorDefinition errDefn )
        {
            // Only the exact, case-sensitive classification "Error" maps to the Bad code; any
            // other classification, such as "Warning", maps to Good. The definition's own code is
            // kept in SpecErrorCode, and its message id becomes Message.
            _Code = ( errDefn.Classification == "Error" )? Bad.Code : Good.Code;
            _SpecErrorCode = errDefn.Code;
            this.Classification = errDefn.Classification;
            this.Message = errDefn.MessageID;
        }

        /// <summary>
        /// Determines whether one specified StatusCode object is less than
        /// another specified StatusCode object.
        /// </summary>
        /// <param name="a">The first object to compare.</param>
        /// <param name="b">The second object to compare.</param>
        /// <returns>true if a is strictly less than b; otherwise, false.</returns>
        public static bool operator <( StatusCode a,StatusCode b )
        {
            // Only Code is compared, ignoring the message and spec code, and a null operand throws
            // NullReferenceException. No equality operators are defined, so == between two
            // StatusCode objects compares references.
            return( a._Code < b._Code );
        }

        /// <summary>
        /// Determines whether one specified StatusCode object is greater
        /// than another specified StatusCode object.
        /// </summary>
        /// <param name="a">The first object to compare.</param>
        /// <param name="b">The second object to compare.</param>
        /// <returns>true if a is strictly greater than b; otherwise, false.</returns>
        public static bool operator >( StatusCode a,StatusCode b )
        {
            return( a._Code > b._Code );
        }

        /// <summary>
        /// Converts the specified StatusCode value to its equivalent
        /// uint representation.
        /// </summary>
        /// <param name="code">The value to convert.</param>
        /// <returns>
        /// A 32-bit unsigned integer that represents the converted status value.
        /// </returns>
        public static explicit operator uint( StatusCode code )
        {
            // Without an == overload this is a reference check, so a null StatusCode converts to
            // 0, the same value as Good.
            if ( code == null )
                return( 0 );

            // unchecked keeps negative codes from throwing: a Code of -1 converts to 4294967295.
            return( unchecked( ( uint )code._Code ) );
        }

        /// <summary>
        /// Converts the specified 32-bit signed integer to its equivalent
        /// StatusCode representation.
        /// </summary>
        /// <param name="code">The value to convert.</param>
        /// <returns>
        /// An StatusCode value that represents the converted int value.
        /// </returns>
        public static implicit operator StatusCode( Int32 code )
        {
            // This lets plain integers be assigned or returned where a StatusCode is expected; for
            // example, StatusCode s = 0; gives a good status with no message.
            var retVal = new StatusCode( code );
            return( retVal );
        }

        /// <summary>
        /// Gets an instance that represents a value of good.
        /// </summary>
        public static StatusCode Good
        {
            // Each call returns a new object, so results must be tested with IsGood or by Code; s
            // == StatusCode.Good compares references and is never true.
            get { return ( new StatusCode( 0x0000 ) ); }
        }

        /// <summary>
        /// Gets an instance that represents a value of bad.
        /// </summary>
        public static StatusCode Bad
        {
            get { return ( new StatusCode( 0x13EC ) ); }
        } 

        /// <summary>
        /// Determines if a status code indicates a good status.
        /// </summary>
        /// <param name="code">A StatusCode value.</param>
        /// <returns>True if the status is good.</returns>
        public static bool IsGood( StatusCode code )
        {
            // A null code throws NullReferenceException here and in IsError.
            return ( code.Code == 0x0000 );
        }

        /// <summary>
        /// Determines if an uint indicates a good status.
        /// </summary>
        /// <param name="code">
        /// A status code.
        /// </param>
        /// <returns>
        /// True if the status is good.
        /// </returns>
        public static bool IsGood( uint code )
        {
            return ( code == 0x0000 );
        }

        /// <summary>
        /// Determines if a status code indicates an error type.
        /// </summary>
        /// <param name="code">A StatusCode value.</param>
        /// <returns>True if the status is error.</returns>
        public static bool IsError( StatusCode code )
        {
            // Any nonzero code counts as an error, not only the Bad value, so IsError is always
            // the negation of IsGood.
            return ( code.Code != 0x0000 );
        }

        /// <summary>
        /// Returns a string representation of the StatusCode.
        /// </summary>
        /// <returns>
        /// A System.String containing the text representation of the StatusCode.
        /// </returns>
        public override string ToString()
        {
            // For example, new StatusCode(5, "x") gives "Status : 5, 0, x " with a trailing space.
            return ( String.Format( "Status : {0}, {1}, {2} " , this._Code , this._SpecErrorCode , this._Message ) );
        }
    }

    /// <summary>
    /// Publicly accessible module-level collection of component instances.
    /// </summary>
    public static class ObjectRegistry
    {
        // private field
        private static InversionOfControl.CompactContainer _Container
                                                    = new InversionOfControl.CompactContainer();

        /// <summary>
        /// Adds objects to the registry with a name,type and instance.
        /// </summary>
        /// <param name="name">unique Name of component.</param>
        /// <param name="type">type of component.</param>
        /// <param name="objInstance">instance of the component.</param>
        public static void RegisterComponentInstance( string name , Type type , Object objInstance )
        {
            try
            {
                // Any exception from the container is logged at debug level and passed on to the
                // caller, so a failed registration is not mistaken for success.
                _Container.AddComponentInstance( name , type , objInstance );
            }
            catch( Exception ex )
            {
                Log.Debug( "Error while adding component " , ex );
                throw;
            }
        }

        /// <summary>
        /// Gets the list of objects of type T.
        /// </summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <returns>List of objects of type T.</returns>
        public static List<T> GetAll<T>()
        {
            // This collects every registered component that implements T and casts each stored
            // instance to T.
            var list = _Container.Components.GetAllImplementorsFor( typeof( T ) );

            var returnList = new List<T>();

            foreach( var component in list )
            {
                returnList.Add( ( T )component.Instance );
            }

            return returnList;
        }

        /// <summary>
        /// Gets the instance of the registered object of type T.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        /// <param name="type">type of the component.</param>
        /// <returns>Intance of the component.</returns>
        public static object GetComponent( string name ,Type type )
        {
            // Unlike registration and removal, this call has no try block, so any exception from
            // Resolve reaches the caller.
            return _Container.Resolve( name, type );
        }
        /// <summary>
        /// Removes the component instance registered in the registry.
        /// </summary>
        /// <param name="name">Name of the component.</param>
        /// <param name="type">type of the component.</param>
        public static void RemoveComponentInstance( string name , Type type )
        {
            try
            {
                // Errors are logged at debug level and swallowed.
                _Container.RemoveComponent( name , type );
            }
            catch( Exception ex )
            {
                Log.Debug( "Error while removing component " , ex );
            }
        }
    }
}
