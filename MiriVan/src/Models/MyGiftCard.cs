/*
 * A client's gift card with value, balance, validity dates and notes; expiry, display strings and
 * transfer target are computed on read.
 */
using System;
using static MiriVan.Services.Constants;

namespace MiriVan.Models
{
    public class MyGiftCard
    {
        public string Reference { get; set; }
        public double Value { get; set; }

        public double Balance { get; set; }

        public DateTime ValidFromDate { get; set; }

        public DateTime ExpiryDate { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// Compares against today at midnight, so a card expiring at midnight on a day is still
        /// valid that day and expired from the next.
        /// </summary>
        public bool IsExpired { get { return DateTime.Today > ExpiryDate; } }

        public string FormattedValue { get { return AppConstants.GetCurrency() + Value.ToString("F"); } }
        public string FormattedBalance { get { return AppConstants.GetCurrency() + Balance.ToString("F"); } }

        /// <summary>
        /// Looked up by Reference in LocalStorageService.GCTransferStorage on every read.
        /// </summary>
        public string TransferredTo { get { return MiriVan.Services.LocalStorageService.GCTransferStorage.Get(Reference); } }
    }
}
