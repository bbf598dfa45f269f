/*
 * Exception reporting that a file already exists; its Message is replaced by a sentence built from
 * the given path, or by a generic sentence when no path is given.
 */
using System;

namespace Prinonia.Utilities.ODT
{
    [global::System.Serializable]
    public class FileAllreadyExistsException : Exception
    {
        public FileAllreadyExistsException()
        {
            SetCustomMessage();
        }

        public FileAllreadyExistsException(string filePath)
            : base(filePath)
        {
            SetCustomMessage(filePath);
        }

        public FileAllreadyExistsException(string filePath, Exception inner)
            : base(filePath, inner)
        {
            SetCustomMessage(filePath);
        }

        /// <summary>
        /// Hides the base message, which holds only the raw path, so callers see the composed
        /// sentence instead.
        /// </summary>
        public override string Message
        {
            get { return strMessage; }
        }

        private string strMessage { get; set; }

        private void SetCustomMessage(string filePath = null)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                (strMessage) = "File already exists";
                return;
            }

            (strMessage) = "File '" + filePath + "' already exists";
        }
    }
}
