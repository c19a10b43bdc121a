/*
 * Abstract recovery contract: start, per-frame action, completion query and forced reset.
 */
using UnityEngine;
namespace L2MobTask{
		public abstract class AbstractObjectRecovery{
				public abstract void startRecovery();
				public abstract bool recoveryAction();
				public abstract bool recovered();
				public abstract void forceReset();
		}
}
