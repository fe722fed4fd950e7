using System;
using System.Diagnostics;

namespace User
{
    public class Assertion
    {
        /// <summary>
        /// Calls compile away unless BRABERO_DEBUG is defined, so arguments must have no needed
        /// side effects.
        /// </summary>
        [Conditional("BRABERO_DEBUG")]
        public static void assert(bool Expression, String Message)
        {
            if( ! Expression ){
                throw new Exception("User.Assertion.assert : "+Message);
            }
        }
		
    }
}
