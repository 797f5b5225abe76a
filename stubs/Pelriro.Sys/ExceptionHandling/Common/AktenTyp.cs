// Stand-in for Daltetec.Pelriro.Sys: the kind of an open file (Akte), numbered like CompanyType.
namespace Daltetec.Pelriro.Sys.ExceptionHandling.Common
{
    public enum AktenTyp
    {
        Unbekannt,
        Mandant,
        Versicherungsakte,
        Kanzlei,
        Unternehmen,
        Person
    }
}
