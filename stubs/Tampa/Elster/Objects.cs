// Stand-in for Tampa.Elster.MicroKernel.Objects: where a sender address comes from, and the
// communication data found there.
namespace Tampa.Elster.MicroKernel.Objects
{
    public enum AddressSources
    {
        Client,
        Office,
        Employee
    }

    public enum AddressTypes
    {
        Company,
        Person
    }

    public class PostalAddress
    {
        public string Street { get; set; }

        public string ZipCode { get; set; }

        public string City { get; set; }
    }

    public class CommunicationData
    {
        public string Fullname { get; set; }

        public PostalAddress Address { get; set; }
    }

    /// <summary>The document's ELSTER options: which address is the sender's.</summary>
    public class DocumentOptions
    {
        public AddressSources SenderSource { get; set; }
    }
}
