/*
 * Wraps a single MedicalViewerImageData as a series localizer; the constructor stores the given
 * instance, and LocalizerData can replace it later with no copying or validation.
 */
using System.Xml.Serialization;
using Leadtools;
using Leadtools.Annotations;
using System.Windows.Forms;
using Leadtools.ImageProcessing.Core;

namespace Leadtools.MedicalViewer
{
	public class MedicalViewerSeriesLocalizer
   {
      private MedicalViewerImageData _localizeData;
		
      public MedicalViewerImageData LocalizerData
      {
         get 
         {
            return _localizeData;
         }
         set 
         {
            _localizeData = value;
         }
      }

      public MedicalViewerSeriesLocalizer(MedicalViewerImageData localizeData)
      {
         _localizeData = localizeData;
      }
      
	};
}
