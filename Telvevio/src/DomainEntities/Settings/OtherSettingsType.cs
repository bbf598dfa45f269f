namespace Telvevio.DomainEntities.Settings
{
    /// <summary>
    /// The AV's delivery format (1007 or 128), kept as the one row of otherSettings: the Id is
    /// always 1, so a Merge updates that row instead of adding another.
    /// </summary>
    public class OtherSettingsType
    {
        public virtual int Id { get; set; } = 1;
        public virtual int DeliveryFormat { get; set; }
    }
}
