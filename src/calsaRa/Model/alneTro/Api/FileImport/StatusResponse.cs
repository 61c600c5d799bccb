/*
 * Response to a status query, with a log message beside the standard envelope. Its result holds an
 * optional order id, an optional success flag and a processing status string with a typed view. It
 * also has a nested result with its own messages and success flag. A resultfile describes a
 * returned file: name, type, optional encoding and content, plus the message fields it inherits.
 */
using System;

namespace calsaRa.Model.alneTro.Api.Fileimport
{
    public class StatusResponse : DefaultResponse<StatusResponseResult>
    {
        public string log_message { get; set; }

        public StatusResponse() : base() { }
    }

    public class StatusResponseResult : DefaultResponseResult<StatusResponseResultMessage>
    {
        public int? order_id { get; set; }
        public bool? success { get; set; }

        public StatusResultProcessingStatus processing_status_enum
        {
            get
            {
                // Unlike the other status mappings, this one lowercases first, so "SUCCESS" and
                // "Success" both map to SUCCESS. The null-conditional turns a null status into a
                // null switch value, which falls to UNDEFINED.
                switch (this.processing_status?.ToLower())
                {
                    case "success":
                        return StatusResultProcessingStatus.SUCCESS;
                    case "processing":
                        return StatusResultProcessingStatus.PROCESSING;
                    case "partial":
                        return StatusResultProcessingStatus.PARTIAL;
                    case "new":
                        return StatusResultProcessingStatus.NEW;
                    case "running":
                        return StatusResultProcessingStatus.RUNNING;
                    case "error":
                        return StatusResultProcessingStatus.ERROR;
                    default:
                        return StatusResultProcessingStatus.UNDEFINED;
                }
            }
        }

        public string processing_status { get; set; }

        /// <summary>
        /// This nested result sits below StatusResponse.result, so its messages are read as
        /// result.result.messages, separate from result.messages.
        /// </summary>
        public StatusResponseResultConcreteResult result { get; set; }

        public StatusResponseResultResultfile resultfile { get; set; }
    }

    public class StatusResponseResultConcreteResult : DefaultResponseResult<StatusResponseResultMessage>
    {
        /// <summary>
        /// Non-nullable, unlike the outer success, so it reads false unless set.
        /// </summary>
        public bool success { get; set; }
    }

    public class StatusResponseResultMessage : DefaultResponseResultMessage
    {
        public StatusResponseResultMessage() : base() { }
    }

    public class StatusResponseResultResultfile : DefaultResponseResultMessage
    {
        public string filename { get; set; }
        public string filetype { get; set; }
        public int? encoding { get; set; }
        public string content { get; set; }
    }
}
