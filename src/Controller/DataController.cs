/*
 * Moves work between four persisted lists in the application settings: job ids in processing,
 * order ids waiting for labels, label URLs to download, and order ids whose shipment data is due.
 * API answers decide when an id moves on. Each Add and Remove writes its list back and saves the
 * settings at once, so the lists survive a restart.
 */
using calsaRa.Model.alneTro.Api.Fileimport;
using calsaRa.Model.alneTro.Api.Sales;
using calsaRa.Properties;
using System.Collections.Specialized;

namespace calsaRa.Controller
{
    public class DataController
    {
        public static readonly DataController instance = new DataController();

        private DataController() { }

        public void AddJobId(string job_id)
        {
            Add(nameof(Settings.Data_Job_Ids_Processing), job_id);
        }

        public void RemoveJobId(string job_id)
        {
            Remove(nameof(Settings.Data_Job_Ids_Processing), job_id);
        }

        public void AddOrderId(string order_id)
        {
            Add(nameof(Settings.Data_Order_Ids_Processing), order_id);
        }

        public void RemoveOrderId(string order_id)
        {
            Remove(nameof(Settings.Data_Order_Ids_Processing), order_id);
        }

        public void AddLabelUrl(string url)
        {
            Add(nameof(Settings.Data_Label_Url_Open), url);
        }

        public void RemoveLabelUrl(string url)
        {
            Remove(nameof(Settings.Data_Label_Url_Open), url);
        }

        public void AddOrderIdForShipmentData(string order_id)
        {
            Add(nameof(Settings.Data_Order_Ids_ShipmentData), order_id);
        }

        public void RemoveOrderIdForShipmentData(string order_id)
        {
            Remove(nameof(Settings.Data_Order_Ids_ShipmentData), order_id);
        }

        /// <summary>
        ///     Polls the job's status: a finished job hands its order id on to the order and shipment data lists.
        /// </summary>
        public StatusResponse PollJob(string job_id)
        {
            var response = ApiController.instance.GetStatus(job_id);
            // Without an answer or result the job stays listed and is polled again next tick.
            if (response == null || response.result == null) return response;

            // SUCCESS and PARTIAL hand the order on, ERROR drops the job, and any other status
            // keeps it for the next poll.
            switch (response.result.processing_status_enum)
            {
                case StatusResultProcessingStatus.SUCCESS:
                case StatusResultProcessingStatus.PARTIAL:
                    // Both lists get the order id before the job is removed, so the job leaves the
                    // list only after its order has been passed on.
                    AddOrderId(response.result.order_id.ToString());
                    AddOrderIdForShipmentData(response.result.order_id.ToString());
                    RemoveJobId(job_id);
                    break;
                case StatusResultProcessingStatus.ERROR:
                    RemoveJobId(job_id);
                    break;
            }
            return response;
        }

        /// <summary>
        ///     Adds the order's label urls to the label list; the order id is dropped once urls came.
        /// </summary>
        public LabelsResponse PollLabels(string order_id)
        {
            var response = ApiController.instance.GetLabels(order_id);
            // No URLs yet keeps the order id listed, so it is polled again.
            if (response == null || response.result == null || response.result.label_urls == null ||
                response.result.label_urls.Count == 0) return response;

            foreach (var url in response.result.label_urls)
            {
                AddLabelUrl(url);
            }
            RemoveOrderId(order_id);
            return response;
        }

        private void Add(string setting, string value)
        {
            // The setting must hold a StringCollection, or the cast throws.
            var list = (StringCollection) Settings.Default[setting];
            // Duplicates are ignored; a job polled twice as finished adds its order id once, and
            // the save still happens.
            if (!list.Contains(value))
            {
                list.Add(value);
            }
            Save(setting, list);
        }

        private void Remove(string setting, string value)
        {
            var list = (StringCollection) Settings.Default[setting];
            // Removing a value that isn't there changes nothing, but the list is saved anyway.
            list.Remove(value);
            Save(setting, list);
        }

        // assigned again, so that the settings see the changed list as one to save
        private void Save(string setting, StringCollection list)
        {
            Settings.Default[setting] = list;
            Settings.Default.Save();
        }
    }
}
