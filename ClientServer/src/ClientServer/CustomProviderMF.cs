/*
 * Holds one provider description together with its list of input fields, each a
 * CustomProviderMFField. Values pass straight through to backing fields without checks. Building
 * with the full constructor or with the parameterless one plus setters gives the same result.
 */
using System.Collections.Generic;

namespace ClientServer
{
    public class CustomProviderMF
    {
        private string name;
        private byte[] image;
        private string serviceid;
        private long maingroupid;
        private string addinfo;
        private IList<CustomProviderMFField> listfield;

        /// <summary>
        /// Leaves ListField null, so callers that enumerate it must assign a list first.
        /// </summary>
        public CustomProviderMF()
        {
        }

        /// <summary>
        /// The field list and the image array are kept by reference, not copied, so later changes
        /// made through the caller's list appear here.
        /// </summary>
        public CustomProviderMF(string in_name, byte[] in_image, string in_serviceid, long in_maingroupid, string in_addinfo, IList<CustomProviderMFField> in_listfield)
        {
            this.name = in_name;
            this.image = in_image;
            this.serviceid = in_serviceid;
            this.maingroupid = in_maingroupid;
            this.addinfo = in_addinfo;
            this.listfield = in_listfield;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public byte[] Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        public string ServiceID
        {
            get
            {
                return this.serviceid;
            }
            set
            {
                this.serviceid = value;
            }
        }

        public long MainGroupID
        {
            get
            {
                return this.maingroupid;
            }
            set
            {
                this.maingroupid = value;
            }
        }

        /// <summary>
        /// AddInfo is stored as given and is not parsed anywhere in this class.
        /// </summary>
        public string AddInfo
        {
            get
            {
                return this.addinfo;
            }
            set
            {
                this.addinfo = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole list reference and does not check for null or duplicate
        /// entries.
        /// </summary>
        public IList<CustomProviderMFField> ListField
        {
            get
            {
                return this.listfield;
            }
            set
            {
                this.listfield = value;
            }
        }
    }
}
