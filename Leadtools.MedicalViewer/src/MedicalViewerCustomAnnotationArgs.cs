namespace Leadtools.MedicalViewer
{
    using System;
    using System.Windows.Forms;
    using Leadtools.Annotations;    

    /// <summary>
    /// <see cref="LEAD_VAR_MVIEWEVENTDRAWANNOTATIONW"/>.
    /// </summary>
    public class MedicalViewerCustomAnnotationArgs : EventArgs
    {
        /// <summary>
        /// The action and requested object are fixed at construction; a handler supplies the
        /// designers and the annotation object.
        /// </summary>
        private MedicalViewerActionType _action;
        private AnnDrawDesigner _drawDesigner;
        private AnnEditDesigner _editDesigner;        
        private AnnObject _annObject;
        private MedicalViewerCustomAnnotationRequestedObject _requestedObject;

        /// <summary>
        ///	Gets or sets the indicator to draw the AnnDrawDesigner.
        /// </summary>
        /// <remarks>
        ///	Use to indicate if you want to this action to use the AnnDrawDeigner object.
        ///     Example: MedicalViewerBaseCell.DataRequested ( MedicalViewerActionType = Draw, MedicalVierwRequestedObject = Designer );
        ///         can support this application with your own AnnDrawDesigner. Put your reference to it.
        /// </remarks>
        public AnnDrawDesigner DrawDesigner
        {
            // A handler sets this to supply its own draw designer when the requested object is a
            // designer.
            get { return _drawDesigner; }
            set { _drawDesigner = value; }
        }

        /// <summary>
        ///	see AnnDrawDesigner.
        /// </summary>
        public AnnEditDesigner EditDesigner
        {
            // A handler sets this to supply its own edit designer for the action.
            get { return _editDesigner; }
            set { _editDesigner = value; }
        }

        /// <summary>
        ///	Gets or sets the AnnObject of the Medical Viewer.
        /// </summary>
        /// <remarks>
        ///     Gets or sets the AnnObject of the Medical Viewer <br> that the action will be taken.
        /// </remarks>
        public AnnObject AnnotationObject
        {
            // Holds the annotation the action applies to; a handler may replace it.
            get { return _annObject; }
            set { _annObject = value; }
        }

        /// <summary>
        ///	Gets the type of the actions to be taken from Medical Viewer.
        /// </summary>
        public MedicalViewerActionType AnnotationAction
        {
            get { return _action; }
        }

        /// <summary>
        ///	Gets the type of the AnnObject to be the source of the Medical Viewer events.
        /// </summary>
        public MedicalViewerCustomAnnotationRequestedObject RequestedObject
        {
            get { return _requestedObject; }
        }

        /// <summary>
        /// The designers and the annotation object start null and are left for the handler to fill.
        /// </summary>
        public MedicalViewerCustomAnnotationArgs ( MedicalViewerActionType action, MedicalViewerCustomAnnotationRequestedObject requestedObject )
        {
            _action = action;
            _requestedObject = requestedObject;
        }
    }
}
