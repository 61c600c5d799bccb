/*
 * One message inside an API result, with type, text, title and an optional visibility flag. The
 * raw type string is exposed as a typed value through type_enum. Because visible is nullable, a
 * missing value stays distinct from false.
 */
namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class DefaultResponseResultMessage
    {
        public DefaultResponseResultMessageType type_enum
        {
            get
            {
                // Exact, case-sensitive match, so "Error" or a null type yields UNDEFINED.
                switch (this.type)
                {
                    case "error":
                        return DefaultResponseResultMessageType.ERROR;
                    case "notice":
                        return DefaultResponseResultMessageType.NOTICE;
                    case "transitional":
                        return DefaultResponseResultMessageType.TRANSITIONAL;
                    case "success":
                        return DefaultResponseResultMessageType.SUCCESS;
                    default:
                        return DefaultResponseResultMessageType.UNDEFINED;
                }
            }
        }

        public string type { get; set; }
        public string text { get; set; }
        public string title { get; set; }
        public bool? visible { get; set; }

        public override string ToString()
        {
            // GetType gives the runtime class, so a subclass such as StatusResponseResultMessage
            // prints its own name.
            return string.Format("{0}: text:[{1}], visible:[{2}], type:[{3}]", this.GetType().Name, text, visible, type);
        }
    }

}
