/*
 * Signals an invalid coupon with code ExternalErrors.InvalidCouponCode and carries the From and To
 * dates supplied by the thrower.
 */
using System;

namespace LORVAREL.Core.Exceptions {
	public class CouponInvalidException : ServerException {
		public DateTime From { get; }
		public DateTime To { get; }

		public CouponInvalidException(DateTime from, DateTime to, string message) : base(
			ExternalErrors.InvalidCouponCode, message) {
			From = from;
			To = to;
		}
	}
}
