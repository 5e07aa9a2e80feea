/*
 * Carries the same provider data as CustomProviderMF plus a VisualID: name, image, service id,
 * main group id, extra info and a list of CustomProviderMFField entries. Each property only reads
 * or writes its backing field, with no validation or conversion.
 */
using System.Collections.Generic;

namespace ClientServer
{
    public class CustomProviderMF2
    {
        private string name;
        private byte[] image;
        private string serviceid;
        private long maingroupid;
        private long visualid;
        private string addinfo;
        private IList<CustomProviderMFField> listfield;

        /// <summary>
        /// Leaves the list and the strings null and both ids 0.
        /// </summary>
        public CustomProviderMF2()
        {
        }

        /// <summary>
        /// MainGroupID and VisualID are adjacent long parameters, so passing them in the wrong
        /// order compiles and is stored silently. The list and the image array are kept by
        /// reference.
        /// </summary>
        public CustomProviderMF2(string in_name, byte[] in_image, string in_serviceid, long in_maingroupid, long in_visualid, string in_addinfo, IList<CustomProviderMFField> in_listfield)
        {
            this.name = in_name;
            this.image = in_image;
            this.serviceid = in_serviceid;
            this.maingroupid = in_maingroupid;
            this.visualid = in_visualid;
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
        /// VisualID is a separate value from MainGroupID, and nothing here checks one against the
        /// other.
        /// </summary>
        public long VisualID
        {
            get
            {
                return this.visualid;
            }
            set
            {
                this.visualid = value;
            }
        }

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
        /// Setting replaces the list reference, with no null or duplicate checks.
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
