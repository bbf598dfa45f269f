namespace Leadtools.MedicalViewer
{
    using System.Windows.Forms;
    using Leadtools.Annotations;    

    // Internal to keep track of data to provide for editing/movement of annotations

    internal class MedicalViewerCustomAnnotationData
    {
        /// <summary>
        /// Fields are public so the cell can fill them as a draw or edit action goes on.
        /// </summary>
        public AnnEditDesigner EditDesigner;
        public AnnDrawDesigner DrawDesigner;
        public AnnObject AnnObject;
        public MedicalViewerActionType ActionType;

        public MedicalViewerCustomAnnotationData ( MedicalViewerActionType actionType )
        {
            // Designers and object stay null until the action provides them.
            ActionType = actionType;
        }
    }
}
