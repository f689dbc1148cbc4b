/*
 * Converts card DTOs from the service into UserCard business objects, turning the free-text status
 * and each digitalization's wallet provider into enums. Adapt copies the plain fields, passes the
 * status to StringToStatus and the digitalization collection to ToDigitalizationList, which calls
 * ToContactLessPayment for each entry. Text that is not recognised never throws while parsing; it
 * falls back to an Unknown or None member.
 */
using System;
using System.Collections.Generic;
using Veltalix.Mobile.TalviDor.Models.BusinessObjects;
using Veltalix.Mobile.TalviDor.Models.DTO;
using Veltalix.Mobile.TalviDor.Models.Enums.Card;
using Veltalix.Mobile.TalviDor.Services.ObjectAdapters.Base;

namespace Veltalix.Mobile.TalviDor.Services.ObjectAdapters
{
    public class UserCardObjectAdapter : AdapterGetBase<UserCardDto, UserCard>
    {
        public override UserCard Adapt(UserCardDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new UserCard()
            {
                Csn = dto.Csn,
                ActivationDate = dto.ActivationDate,
                ExpirationDate = dto.ExpirationDate,
                Status=StringToStatus(dto.Status),
                MaskedPan=dto.MaskedPan,
                AccountReference=dto.AccountReference,
                DigitalizationDetails = ToDigitalizationList(dto.DigitalizationDetails)
            };
        }

        /// <summary>
        /// Returns a new empty list for a null or empty collection, so DigitalizationDetails is
        /// never null. Unlike the base list overload, entries are read directly, so a null element
        /// throws NullReferenceException and is not skipped.
        /// </summary>
        List<DigitalizationDetail> ToDigitalizationList(ICollection<DigitalizationDetailDto> source)
        {
            if (source == null || source.Count == 0)
            {
                return new List<DigitalizationDetail>(0);
            }
            var result = new List<DigitalizationDetail>(source.Count);
            foreach (var d in source)
            {
                // Only the device name, token type, wallet provider and the two PAN ids are copied
                // into each detail.
                var newDigitalization = new DigitalizationDetail
                {
                    DeviceName = d.DeviceName,
                    TokenType = d.TokenType,
                    WalletServiceProvider = ToContactLessPayment(d.WalletServiceProvider),
                    DPanId = d.DPanId,
                    FPanId = d.FPanId
                    ,
                };
                
                result.Add(newDigitalization);
            }
            return result;
        }

        /// <summary>
        /// Parses without regard to case, so any casing of a member name matches, and null, empty
        /// or unmatched text gives Unknown. Enum.TryParse also accepts numeric strings, which
        /// produce that numeric value even when no member defines it.
        /// </summary>
        DigitalizationDeviceType ToDeviceType(string source)
        {
            if (!Enum.TryParse(source, true, out DigitalizationDeviceType value))
            {
                return DigitalizationDeviceType.Unknown;
            }
            return value;
        }

        /// <summary>
        /// Uses the same parsing rule as ToDeviceType and falls back to
        /// DigitalizationTokenStatus.Unknown.
        /// </summary>
        DigitalizationTokenStatus ToTokenStatus(string source)
        {
            if (!Enum.TryParse(source, true, out DigitalizationTokenStatus value))
            {
                return DigitalizationTokenStatus.Unknown;
            }
            return value;
        }
        /// <summary>
        /// Uses the same parsing rule, but the fallback is ContactLessPayment.None, so an unknown
        /// wallet provider reads as no contactless payment.
        /// </summary>
        ContactLessPayment ToContactLessPayment(string source)
        {
            if (!Enum.TryParse(source, true, out ContactLessPayment value))
            {
                return ContactLessPayment.None;
            }
            return value;
        }
        /// <summary>
        /// Compares the lowercased status, so "Delivery Pending" and "DELIVERY PENDING" both give
        /// DeliveryPending; the spaces must match exactly, and "activated" and "active" map to
        /// different members.
        /// </summary>
        UserCardStatus StringToStatus(string cardStatusString)
        {
            // The null-conditional operator skips ToLower for a null status, which then lands in
            // the default branch as Unknown.
            switch (cardStatusString?.ToLower())
            {
                case "activated":
                    return UserCardStatus.Activated;
                case "active":
                    return UserCardStatus.Active;
                case "activating":
                    return UserCardStatus.Activating;
                case "delivery exception":
                    return UserCardStatus.DeliveryException;
                case "delivery pending":
                    return UserCardStatus.DeliveryPending;
                case "delivered":
                    return UserCardStatus.Delivered;
                case "suspended":
                    return UserCardStatus.Suspended;
                case "created":
                    return UserCardStatus.Created;
                case "ready for production":
                    return UserCardStatus.ReadyForProduction;
                case "production exception":
                    return UserCardStatus.ProductionException;
                case "in production":
                    return UserCardStatus.InProduction;
                case "shipping exception":
                    return UserCardStatus.ShippingException;
                case "expired":
                    return UserCardStatus.Expired;
                case "blocked":
                    return UserCardStatus.Blocked;
                case "issued":
                    return UserCardStatus.Issued;
                case "to activate by web":
                    return UserCardStatus.ToActivateByWeb;
                case "to activate by phone":
                    return UserCardStatus.ToActivateByPhone;
                case "dispatched":
                    return UserCardStatus.Dispatched;
                // Any status not listed here becomes Unknown and does not throw.
                default:
                    return UserCardStatus.Unknown;
            }
        }
    }
}
