// Stand-in for Tampa.Tax.Base.Plausibility: the findings of an ELSTER plausibility check.
using System.Collections.Generic;

namespace Tampa.Tax.Base.Plausibility
{
    public class PlausibilityEntryObject
    {
        public string FieldName { get; set; }

        public string ErrorMessage { get; set; }
    }

    public class PlausibilityObject
    {
        public PlausibilityObject()
        {
            Elster = new List<PlausibilityEntryObject>();
        }

        /// <summary>Findings of the last ELSTER check; empty when it found nothing.</summary>
        public List<PlausibilityEntryObject> Elster { get; private set; }
    }
}
