/*
 * Lists the service provider groups and declares handlers for choosing a group or a provider by
 * its service id.
 */
using System;

namespace UI
{
    public enum ProviderGroup
    {
        Mobile, 
        Internet,
        Other,
        TV,
        Commerce,
        Banks,
        Phone,
        Lottery
    }

    public delegate void SelectGroup(object sender, ProviderGroup group);
    public delegate void SelectProvider(object sender, String service_id);


 
}
