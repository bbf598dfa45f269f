/*
 * Declares an internal exception type for the navigation code.
 */
using System;

namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    class UpdateDBExcepction : Exception
    {
        public UpdateDBExcepction(string documents)
        {
        }

    }
}
