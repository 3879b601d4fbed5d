/*
 * Holds the refill rules for the "gems" entry of a Store.BatchInfo dictionary. Once the count is
 * low enough and enough minutes have passed since lastFill, a fixed amount is added and lastFill
 * is set to now. The three thresholds start at 5, 60 and 50. SetBatchParams replaces all three,
 * and UpdateParamFromRemote replaces one at a time.
 */
using System;
using System.Collections.Generic;
using TaldeDex;

namespace TaldeDex.Internal
{

    internal class StoreVCBatchHandler : IRemoteConfigReceiver
    {

        public int lowBatchLevel = 5;

        public int minutesToFill = 60;

        public int batchFillCount = 50;

        /// <summary>
        /// Fills only when count is at most lowBatchLevel and at least minutesToFill minutes have
        /// passed. For example, count 3 with a fill 70 minutes ago becomes 53 and returns true,
        /// while count 6 returns false. A missing gems key returns false.
        /// </summary>
        public bool Check(Dictionary<string, Store.BatchInfo> gemsBatch)
        {
            if (!gemsBatch.ContainsKey("gems"))
            {
                return false;
            }
            
            Store.BatchInfo batchInfo = gemsBatch["gems"];

            if (batchInfo.count <= this.lowBatchLevel)
            {
                if ((DateTime.Now - batchInfo.lastFill).TotalMinutes >= this.minutesToFill)
                {
                    this.FillBatch(gemsBatch);
                    return true;
                }
            }

            return false;
        }

        public void TryToFillIfNeeded(Dictionary<string, Store.BatchInfo> gemsBatch, int count)
        {
            // Unlike Check, this throws KeyNotFoundException when there is no gems key. The
            // threshold is the requested count, and the batch's count must be strictly below it.
            Store.BatchInfo batchInfo = gemsBatch["gems"];

            if (batchInfo.count < count)
            {
                if ((DateTime.Now - batchInfo.lastFill).TotalMinutes >= this.minutesToFill)
                {
                    this.FillBatch(gemsBatch);
                }
            }
        }

        private void FillBatch(Dictionary<string, Store.BatchInfo> gemsBatch)
        {
            Store.BatchInfo batchInfo = gemsBatch["gems"];
            batchInfo.count += this.batchFillCount;
            batchInfo.lastFill = DateTime.Now;
            Log.d("Refilled gem batch with {0} gems. ({1})", this.batchFillCount, batchInfo.count);
        }

        public bool UpdateParamFromRemote(string[] path, int idx, object value)
        {
            // path[idx] selects the batch and path[idx + 1] the field, and value must be a boxed
            // long. Returns true only when a field was set.
            if (path[idx] != "gems")
            {
                return false;
            }
            else
            {
                switch (path[idx + 1])
                {
                    case "low_batch_level":
                        this.lowBatchLevel = (int) (long) value;
                        break;
                    case "minutes_to_fill":
                        this.minutesToFill = (int) (long) value;
                        break;
                    case "batch_fill_count":
                        this.batchFillCount = (int) (long) value;
                        break;
                    default:
                        return false;
                }

                return true;
            }
        }

        public void SetBatchParams(string type, int lowLevel, int minsToFill, int fillCount)
        {
            this.lowBatchLevel = lowLevel;
            this.minutesToFill = minsToFill;
            this.batchFillCount = fillCount;
        }

    }

}
