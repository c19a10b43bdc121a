/*
 * Builds a character from several SpriteStudio animation prefabs and drives them as one. Init
 * instantiates each AnimeData entry as a child of the given GameObject. setup must run next,
 * before any callback, playback, joint or hide call, because those go through
 * spriteStudioRootBuffer, which setup fills from the instances. The part indices the methods take
 * are positions in AnimeData. getjointPos and AdherePart read joint positions at each part's
 * current frame so one part can be moved onto another part's joint.
 */
using Library_SpriteStudio;
using System;
using UnityEngine;

namespace L2Base
{
    public class SSAtoL2Base
    {
        /// <summary>
        /// Set from outside before Init; its length fixes the number of parts.
        /// </summary>
        public AnimeBase[] AnimeData;
        protected GameObject[] preclone;
        protected Transform[] bucktra;
        protected Script_SpriteStudio_PartsRoot[] spriteStudioRootBuffer;        
        private int animeNum;
        private GameObject gameObject;        
        private int JOINT_MAX = 4;

        public SSAtoL2Base()
        {
        }

        public void setPosision(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }

        public void Init(GameObject go)
        {
            gameObject = go;
            animeNum = AnimeData.Length;            
            Vector3 localScale = new Vector3(1f, 1f, 1f);
            preclone = new GameObject[animeNum];
            bucktra = new Transform[animeNum];            
            spriteStudioRootBuffer = new Script_SpriteStudio_PartsRoot[animeNum];

            for(var i = 0; i < animeNum; i++)
            {
                // Each part spawns at the root's x and y with its own zpos, then is parented under
                // the root with scale 1, so setPosision moves all parts together.
                preclone[i] = UnityEngine.Object.Instantiate<GameObject>(AnimeData[i].AnimeData, new Vector3(go.transform.position.x, go.transform.position.y, AnimeData[i].zpos), UnityEngine.Quaternion.identity);
                preclone[i].transform.SetParent(go.transform);
                preclone[i].transform.localScale = localScale;
                var componentInChildren = preclone[i].GetComponent<Script_SpriteStudio_LinkPrefab>();
                // Link prefabs that do not expand themselves are expanded here, before setup looks
                // for the PartsRoot among the children.
                if (componentInChildren != null && !componentInChildren.FlagAutoDevelop)
                {
                    componentInChildren.PrefabLinkInstantiate();
                }
            }
        }

        protected void setup()
        {
            for(var i = 0; i < animeNum; i++)
            {                
                spriteStudioRootBuffer[i] = preclone[i].GetComponentInChildren<Script_SpriteStudio_PartsRoot>();
            }
        }

        public void setFunctionPlayEnd(int no, Library_SpriteStudio.FunctionCallBackPlayEnd PlayEnd)
        {
            spriteStudioRootBuffer[no].FunctionPlayEnd = PlayEnd;
        }

        public void setPlayEndCallback(Library_SpriteStudio.FunctionCallBackPlayEnd PlayEnd)
        {
            for (var i = 0; i < animeNum; i++)
            {
                setFunctionPlayEnd(i, PlayEnd);
            }
        }

        public void setFunctionUserData(int no, Library_SpriteStudio.FunctionCallBackUserData UserData)
        {
            spriteStudioRootBuffer[no].FunctionUserData = UserData;
        }
        
        public void setUserCallback(Library_SpriteStudio.FunctionCallBackUserData UserData)
        {
            for (var i = 0; i < animeNum; i++)
            {
                setFunctionUserData(i, UserData);
            }
        }

        public void setAnimeNo(int no, int loop)
        {
            for (var i = 0; i < animeNum; i++ )
            {
                // Every part is told to play the same animation number with the same loop count.
                spriteStudioRootBuffer[i].AnimationPlay(no, loop, 0, 1, Script_SpriteStudio_PartsRoot.PlayStyle.NO_CHANGE, "", int.MinValue, "", int.MaxValue);
            }
        }

        public Vector3 getjointPos(int partsNo, int id)
        {
            try
            {
                // Gives the joint position at the current frame, offset by the part's local
                // position. Any failure, such as an index out of range, returns (-10000, -10000,
                // -10000) instead.
                return spriteStudioRootBuffer[partsNo].SpriteStudioDataReferenced.ListNodeAnimationData[id].AnimationDataPosition[spriteStudioRootBuffer[partsNo].FrameNoNow] + preclone[partsNo].transform.localPosition;
            }
            catch
            {
                return new Vector3(-10000, -10000, -10000);
            }            
        }

        public void saveJointPos(int partsNo, int jointID, int id)
        {
            var index = partsNo * animeNum + jointID;
        }

        public int getPartsNum()
        {
            return preclone.Length;
        }

        public void AdherePart(int srcPartsNo, int srcJointID, int disPartsNo, int disJointID)
        {
            // Places the source part so its joint lands on the target joint. With the target joint
            // at (3, 2, 0) and the source joint at (1, 1, 0) in its own frame, the source part's
            // local position becomes (2, 1, 0).
            preclone[srcPartsNo].transform.localPosition = getjointPos(disPartsNo, disJointID) - spriteStudioRootBuffer[srcPartsNo].SpriteStudioDataReferenced.ListNodeAnimationData[srcJointID].AnimationDataPosition[spriteStudioRootBuffer[srcPartsNo].FrameNoNow];
        }

        public void hide(int ssno, bool flag)
        {
            spriteStudioRootBuffer[ssno].HideSetForce(flag, true, false);
        }
    }
}
