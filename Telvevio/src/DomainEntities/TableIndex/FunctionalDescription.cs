namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// The functional descriptions a column of tableIndex.xml can carry; stored by name in the
    /// functionalDescription table, where the checks look for 'Dokumentidentifikation' and
    /// 'Sagsidentifikation'.
    /// </summary>
    public enum FunctionalDescription
    {
        Myndighedsidentifikation,
        Dokumentidentifikation,
        Lagringsform,
        Afleveret,
        Sagsidentifikation,
        Sagstitel,
        Dokumenttitel,
        Dokumentdato,
        Afsender_modtager,
        Digital_signatur,
        FORM,
        Kassation
    }
}
