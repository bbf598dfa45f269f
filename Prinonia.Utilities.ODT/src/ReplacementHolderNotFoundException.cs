/*
 * Exception for a placeholder that is not allowed, whose Message includes the placeholder's name
 * when one is given.
 */
using System;

namespace Prinonia.Utilities.ODT
{
    [Serializable]
    public class ReplacementHolderNotFoundException : Exception
    { 
      public ReplacementHolderNotFoundException() : base() 
      {
         SetCustomMessage(null);
      }
        public ReplacementHolderNotFoundException(String existing) : base()
        {
            SetCustomMessage(existing);
        }

        /// <summary>
        /// Returns strMessage, which each constructor sets once through SetCustomMessage, instead
        /// of the base Exception text.
        /// </summary>
        public override String Message
        {
            get
            {
                return strMessage;
            }
        }


        private String strMessage
        {
            set;
            get;
        }

        // Function to set custom exception message
        private void SetCustomMessage(String existingPlaceholder = null)
        {

            // Null and empty both get the generic text, so the parameterless constructor and an
            // empty name give the same Message.
            if (String.IsNullOrEmpty(existingPlaceholder))
            {
                strMessage = "Placeholder not allowed";

            }else
            {
                strMessage = "Placeholder '" + existingPlaceholder + "' not allowed";

            }
          
        }
    }
}
