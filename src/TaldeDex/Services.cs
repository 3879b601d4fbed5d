using System;
using System.Collections;

namespace TaldeDex {
	public class Services {
		Action backKeyAction;

		public static Services GetInstance() { throw new NotImplementedException("[analytics]"); }

		public static IEnumerator WaitForInit() { throw new NotImplementedException("[services]"); }

		public static string GetMetaData() { throw new NotImplementedException("[services]"); }

		public bool InitReady() { throw new NotImplementedException("[services]"); }

		public LocalizationSupport GetI18NSupport() { throw new NotImplementedException("[services]"); }

		public void OpenStoreForUpdate() { throw new NotImplementedException("[services]"); }

		public IGameMetrics GetGameMetrics() { throw new NotImplementedException("[analytics]"); }

		public INotifications GetNotifications() { throw new NotImplementedException("[analytics]"); }

		public IFacebook GetFacebook() { throw new NotImplementedException("[analytics]"); }

		public IStore GetStore() { throw new NotImplementedException("[services]"); }

		public IPersistentStorage GetPersistentStorage() { throw new NotImplementedException("[services]"); }

		public IAnalytics GetAnalytics() { throw new NotImplementedException("[analytics]"); }

		public Action GetBackKeyAction() { return backKeyAction; }

		public void SetBackKeyAction(Action action) { backKeyAction = action; }

		public void ResetBackKeyAction() { backKeyAction = null; }
	}
}
