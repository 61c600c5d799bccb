/*
 * Result base holding the list of messages, typed by MessageType.
 */
using System.Collections.Generic;

namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class DefaultResponseResult<MessageType>
    {
        public List<MessageType> messages { get; set; }
    }
}
