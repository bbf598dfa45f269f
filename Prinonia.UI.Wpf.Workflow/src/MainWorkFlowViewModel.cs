/*
 * Declares the workflow's enums: placeholder tag names, and in the view-model namespace the
 * classification, contact-kind and delivered-media choices. No member has an explicit value, so
 * each enum numbers its members from zero in declaration order.
 */
using Prinonia.UI.Wpf.Common;
using Prinonia.UI.Wpf.Workflow.ViewModel;
using GalaSoft.MvvmLight;
using NHibernate;
using Global;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// No access modifier is given, so this enum is internal to its assembly.
    /// </summary>
    enum PlaceholderTags
    {
        AVID,
        Dato,
        SystemNavn,
        Frist,
        AfleverendePart,
        Leverandør,
        LeverandørMail,
        JournalNummer,
        BrugerNavn,
        Telefon,
        Mail,

    }
}

namespace Prinonia.UI.Wpf.Workflow.ViewModel
{
    public enum ClassificationEnum
    {
        Ingen,
        TjenesteBrug,
        VedIkke
    }

    public enum ContactArtEnum
    {
        Deliver,
        ContactPerson1Deliver,
        ContactPerson2Deliver,
        Supplier,
        ContactPerson1Supplier,
        ContactPerson2Supplier
    }


    public enum DeliveredMediaEnum
    {
        Ja,
        Nej,
        VedIkke

    }





}
