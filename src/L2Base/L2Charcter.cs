/*
 * Base character component that snapshots its transform (local and world position and rotation,
 * local scale) and a clone of initData in Awake, then sets status 0 and marks itself alive.
 * reSetInitData writes that snapshot back and replaces initData with a fresh clone of the backup.
 * live switches the alive flag.
 */
using UnityEngine;
using L2Menu;

namespace L2Base
{
    public class L2Charcter : MonoBehaviour
    {
		/// <summary>
		/// このキャラクターステータス
		/// </summary>
        protected int sta;

        protected bool liveSwitch;//生きてるかどうか

        protected CharcterBase initDataBuckup;

		protected Transform mytrans;//自分のトランスフォーム保存用

		public int[] option;
		public CharcterBase initData;

        /// <summary>
        /// 今回位置、I/O前回位置、今回角度、速度リスト
        /// </summary>
		protected Vector3[] vec3buffer=new Vector3[3];
        /// <summary>
        /// 今回位置、I/O前回位置、今回角度、速度リスト
        /// </summary>
        protected Quaternion[] bkq = new Quaternion[2];

		private void Awake()
		{
			getInitData();

			sta = 0;
            liveSwitch = true;
		}

        public void live(bool flag)
        {
            liveSwitch = flag;
        }

        protected bool fastupdate()
		{
			return false;
		}

		/// <summary>
		/// 一時退避用
		/// </summary>
		protected void getInitData()
		{
            //現在のオブジェクトの情報を保存
			vec3buffer[0] = gameObject.transform.localPosition;
			// vec3buffer holds local position in slot 0, world position in 1 and local scale in 2;
			// bkq holds local then world rotation.
			vec3buffer[1] = gameObject.transform.position;
			bkq[0] = gameObject.transform.localRotation;
			bkq[1] = gameObject.transform.rotation;
			vec3buffer[2] = gameObject.transform.localScale;
			// initData must be assigned before Awake runs, or this Clone call throws.
			initDataBuckup = (CharcterBase)initData.Clone();
		}
        /// <summary>
        /// 一時退避のデーだに戻す
        /// </summary>
        protected void reSetInitData()
        {
            //退避したオブジェクトの情報を戻す
            gameObject.transform.localPosition = vec3buffer[0];
            // World position and rotation are written after the local ones, so the saved world
            // values decide the final pose even if the parent has moved since the snapshot.
            gameObject.transform.position = vec3buffer[1];
            gameObject.transform.localRotation = bkq[0];
            gameObject.transform.rotation = bkq[1];
            gameObject.transform.localScale = vec3buffer[2];
            initData = (CharcterBase)initDataBuckup.Clone();
        }
    }
}
