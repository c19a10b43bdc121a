 /*
  * Captures an Animator's current state on every layer, plus the values of its bool, trigger,
  * float and int parameters, and later writes them back onto the same Animator. backupParameter
  * fills three dictionaries that share keys. recoverParameter replays them and then empties them,
  * so each backup can be restored once; a second recover with no new backup does nothing. Both
  * methods return at once when the container was built with a null Animator.
  */
 using System.Collections.Generic;
 using UnityEngine;

 /// <summary>
 ///     <see cref="UnityEngine.Animator" />の内部ステートの保存と復元を担当するContainer
 /// </summary>
 public class AnimatorBackupContainer
 {
     /// <summary>
     ///     バックアップを取る対象の<see cref="Animator" />
     ///     <see cref="Animator" />を介して内部状態を取得するため参照を保持しておく
     /// </summary>
     private Animator _targetAnimator;

     /// <summary>
     ///     Key : <see cref="Animator" />内の各レイヤーのインデックス
     ///     Value : 引数で指定した<see cref="Animator" />内でKeyに対応したレイヤーが持つ<see cref="AnimatorStateInfo" />
     /// </summary>
     /// <remarks> 新しく<see cref="AnimatorBackupContainer" />が構築されたとき、もしくは
     ///     <see cref="AnimatorBackupContainer.recoverParameter" />が正常に実行された場合はこのDictionaryは空の状態になる </remarks>
     private readonly Dictionary<int, AnimatorStateInfo> _stateInfoByLayer;

     /// <summary>
     ///     Key : <see cref="AnimatorControllerParameter" />の配列におけるインデックスではなく、<br />
     ///     他Dictionaryにおける<see cref="AnimatorControllerParameter" />のKeyとして有効な別のもの
     ///     Value : 指定した<see cref="Animator" />が持つ<see cref="AnimatorControllerParameter" />の構成要素として有効な型に変換されたValue <br />
     ///     ex.) <see cref="AnimatorControllerParameterType.Bool" />もしくは
     ///     <see cref="AnimatorControllerParameterType.Trigger" />の場合<see cref="bool" /> , <see cref="AnimatorControllerParameterType.Float" />
     ///     の場合<see cref="float" /> , <see cref="AnimatorControllerParameterType.Int" />の場合<see cref="int" />
     /// </summary>
     /// <remarks> 新しく<see cref="AnimatorBackupContainer" />が構築されたとき、もしくは
     ///     <see cref="AnimatorBackupContainer.recoverParameter" />が正常に実行された場合はこのDictionaryは空の状態になる</remarks>
     private readonly Dictionary<int, object> _parameterValues;

     /// <summary>
     ///     <see cref="AnimatorControllerParameter" />及び<see cref="_parameterValues" />とVauleに指定したObjectのキャストを正常に行うため
     ///     KeyにおけるVauleをCast可能な型へ変換するためのDictionary
     ///     Key : <see cref="AnimatorControllerParameter" />の配列におけるインデックスではなく、<br />
     ///     他Dictionaryにおける<see cref="AnimatorControllerParameter" />のKeyとして有効な別のもの
     ///     Value : 指定した<see cref="Animator" />が持つ<see cref="AnimatorControllerParameter" />の構成要素
     /// </summary>
     /// <remarks> 新しく<see cref="AnimatorBackupContainer" />が構築されたとき、もしくは
     ///     <see cref="AnimatorBackupContainer.recoverParameter" />が正常に実行された場合はこのDictionaryは空の状態になる </remarks>
     private readonly Dictionary<int, AnimatorControllerParameter> _parameterKeys;

     /// <summary>
     ///     対象の<see cref="Animator" />が存在しない場合はtrue
     /// </summary>
     private bool _noAnimator;

     /// <summary>
     ///     このインスタンスが保持している値を初期状態に戻すメソッド
     /// </summary>
     private void clearBackUp()
     {
         // All three dictionaries are cleared together so their keys stay aligned, since
         // recoverParameter reads _parameterKeys and _parameterValues with the same index.
         _stateInfoByLayer.Clear();
         _parameterValues.Clear();
         _parameterKeys.Clear();
     }

     /// <summary>
     ///     <see cref="_targetAnimator" />が持つパラメーターを取得し、その値を保存するメソッド
     /// </summary>
     public void backupParameter()
     {
         if (this._noAnimator)
         {
             return;
         }

         int layerCount = this._targetAnimator.layerCount;
         AnimatorControllerParameter[] parameters = this._targetAnimator.parameters;

         // The previous backup is discarded before reading, so a second backup replaces the first
         // instead of merging with it.
         this.clearBackUp();

         for (int layerIndex = 0; layerIndex < layerCount; layerIndex++)
         {
             // Each layer's snapshot is keyed by its layer index, which recoverParameter later
             // passes straight to Play.
             this._stateInfoByLayer[layerIndex] = this._targetAnimator.GetCurrentAnimatorStateInfo(layerIndex);
         }

         // From here on layerCount holds the number of parameters, not layers.
         layerCount = parameters.Length;

         for (int parameterIndex = 0; parameterIndex < layerCount; parameterIndex++)
         {
             AnimatorControllerParameter parameter = parameters[parameterIndex];

             object backUpTarget;

             switch (parameter.type)
             {
                 case AnimatorControllerParameterType.Bool:
                 // A trigger is read with GetBool, which gives true while it is set and not yet
                 // consumed, and it is stored as a bool just like a Bool parameter.
                 case AnimatorControllerParameterType.Trigger:
                     backUpTarget = this._targetAnimator.GetBool(parameter.name);
                     break;
                 case AnimatorControllerParameterType.Float:
                     backUpTarget = this._targetAnimator.GetFloat(parameter.name);
                     break;
                 case AnimatorControllerParameterType.Int:
                     backUpTarget = this._targetAnimator.GetInteger(parameter.name);
                     break;
                 // Any other parameter type is skipped and gets no entry in either dictionary.
                 default:
                     continue;
             }

             // Value and parameter share the key parameterIndex, which is the position in the
             // parameters array; with four parameters the keys run 0 to 3.
             this._parameterValues[parameterIndex] = backUpTarget;
             this._parameterKeys[parameterIndex] = parameter;
         }
     }

     /// <summary>
     ///     <see cref="_targetAnimator" />が持つパラメーターのそれぞれに<see cref="backupParameter" />で保存された値を代入するメソッド
     /// </summary>
     public void recoverParameter()
     {
         if (this._noAnimator)
         {
             return;
         }

         int layerIndex;
         // Keys here are layer indices 0 to Count-1, so the loop looks up each layer in order;
         // with an empty backup Count is 0 and nothing is played.
         int layerCount = this._stateInfoByLayer.Count;
         for (layerIndex = 0; layerIndex < layerCount; layerIndex++)
         {
             AnimatorStateInfo stateInfo = this._stateInfoByLayer[layerIndex];

             // Play jumps the layer to the saved state by its short name hash and resumes at the
             // saved normalizedTime, so 1.25 resumes a quarter of the way into the second loop.
             this._targetAnimator.Play(stateInfo.shortNameHash,
                                       layerIndex,
                                       stateInfo.normalizedTime);
         }

         layerCount = this._parameterKeys.Count;
         for (layerIndex = 0; layerIndex < layerCount; layerIndex++)
         {
             AnimatorControllerParameter key = this._parameterKeys[layerIndex];
             object value = this._parameterValues[layerIndex];

             // Each value is unboxed as the same type it was boxed as in backupParameter: bool for
             // Bool and Trigger, float for Float and int for Int.
             switch (key.type)
             {
                 case AnimatorControllerParameterType.Bool:
                     this._targetAnimator.SetBool(key.name, (bool)value);
                     break;
                 case AnimatorControllerParameterType.Float:
                     this._targetAnimator.SetFloat(key.name, (float)value);
                     break;
                 case AnimatorControllerParameterType.Int:
                     this._targetAnimator.SetInteger(key.name, (int)value);
                     break;
                 case AnimatorControllerParameterType.Trigger:
                     // A trigger is set again only if it was pending at backup time; a false value
                     // leaves the current trigger as it is rather than resetting it.
                     if ((bool)value)
                     {
                         this._targetAnimator.SetTrigger(key.name);
                     }
                     break;
                 default:
                     break;
             }
         }

         // The backup is emptied after a restore, so it cannot be replayed without calling
         // backupParameter again.
         this.clearBackUp();
     }

     public AnimatorBackupContainer(Animator anm)
     {
         _targetAnimator = anm;
         // This uses Unity's overloaded null comparison, which also treats a destroyed Animator as
         // null; the check is made only once, here.
         _noAnimator = _targetAnimator == null;

         _stateInfoByLayer = new Dictionary<int, AnimatorStateInfo>();
         _parameterValues = new Dictionary<int, object>();
         _parameterKeys = new Dictionary<int, AnimatorControllerParameter>();
     }
 }
