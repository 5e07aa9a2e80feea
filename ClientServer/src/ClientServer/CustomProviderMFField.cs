/*
 * Describes one input field of a provider: a display name, a parameter name, an integer mask, a
 * string of enum values, a required flag and a default value. It only stores these. Nothing here
 * parses FieldEnumValues, applies FieldMask or enforces isRequired.
 */
namespace ClientServer
{
    public class CustomProviderMFField
    {
        private string fieldname;
        private string paramname;
        private int fieldmask;
        private string fieldenumvalues;
        private bool isrequired;
        private string defaultvalue;

        /// <summary>
        /// Leaves the strings null, the mask 0 and isRequired false.
        /// </summary>
        public CustomProviderMFField()
        {
        }

        /// <summary>
        /// Field name and parameter name are adjacent strings, so swapping them compiles and is
        /// stored without error.
        /// </summary>
        public CustomProviderMFField(string in_fieldname, string in_paramname, int in_fieldmask, string in_fieldenumvalues, bool in_isrequired, string in_defaultvalue)
        {
            this.fieldname = in_fieldname;
            this.paramname = in_paramname;
            this.fieldmask = in_fieldmask;
            this.fieldenumvalues = in_fieldenumvalues;
            this.isrequired = in_isrequired;
            this.defaultvalue = in_defaultvalue;
        }

        public string FieldName
        {
            get
            {
                return this.fieldname;
            }
            set
            {
                this.fieldname = value;
            }
        }

        public string ParamName
        {
            get
            {
                return this.paramname;
            }
            set
            {
                this.paramname = value;
            }
        }

        public int FieldMask
        {
            get
            {
                return this.fieldmask;
            }
            set
            {
                this.fieldmask = value;
            }
        }

        public string FieldEnumValues
        {
            get
            {
                return this.fieldenumvalues;
            }
            set
            {
                this.fieldenumvalues = value;
            }
        }

        /// <summary>
        /// The property name starts in lower case, unlike its neighbours, so callers and any
        /// name-based serialization must use it exactly as written.
        /// </summary>
        public bool isRequired
        {
            get
            {
                return this.isrequired;
            }
            set
            {
                this.isrequired = value;
            }
        }

        /// <summary>
        /// DefaultValue stays a string whatever FieldMask holds, and no conversion happens here.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return this.defaultvalue;
            }
            set
            {
                this.defaultvalue = value;
            }
        }
    }
}
