// Stands in for the IgawDisplayAd Unity plugin's common types: the listener that an ad answers
// its load result to, and the failure it reports.
using System;

namespace IgawDisplayAd.Common {
	public interface IEventCallbackListener {
		void AdLoadSuccess();
		void AdLoadFailed(int errorCode, string errorMessage);
		void AdClose();
	}

	public class ErrorResult : EventArgs {
		public int errorCode;
		public string errorMessage;
	}
}
