/*
 * Singleton that owns one UnityEngine.Pool.ObjectPool per object name and hands pooled GameObjects
 * out and takes them back. Awake starts two Addressables loads, by the labels Skill and Master. As
 * each load completes, pools are built and prefilled for its prefabs, so a lookup by name fails
 * until that load has finished. Skill projectiles get four prefilled copies, and explosions and
 * enemies get seven. Callers pass the same name that the prefab's component carries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Pool;
using UnityEngine.ResourceManagement.AsyncOperations;

public class PoolTool : MonoBaseManager<PoolTool>
{
    public Dictionary<string, ObjectPool<GameObject>> ObjectPoolDictionary = new Dictionary<string, ObjectPool<GameObject>>();
    
    protected override void Awake()
    {
        base.Awake();
        InitPoolDictionary();
    }
    /// <summary>
    /// 通过Addressable 从资料文件夹中通过Lable加载所有东西
    /// </summary>
    public void InitPoolDictionary()
    {
        InitPoolSkill();
        InitPoolMaster();
    }

    /// <summary>
    /// 加载怪物资源
    /// </summary>
    public void InitPoolMaster()
    {
        Addressables.LoadAssetsAsync<EnemySO>("Master", null).Completed += OnMasterDataLoad;
    }

    private void OnMasterDataLoad(AsyncOperationHandle<IList<EnemySO>> handle)
    {
        if(handle.Status == AsyncOperationStatus.Succeeded)
        {
            foreach (var master in handle.Result)
            {
                // Each enemy objName must be unique. Unlike the skill path, there is no
                // ContainsKey check here, and Dictionary.Add throws on a repeated key.
                string objName = master.enemyGameObject.GetComponent<EnemyBase>().objName;
                AddObjectPool(objName, master.enemyGameObject,7);
            }
        }
        else
        {
            print("无法加载怪物资源");
        }


    }


    /// <summary>
    /// 加载技能资源
    /// </summary>
    public void InitPoolSkill()
    {
        Addressables.LoadAssetsAsync<SkillDataSO>("Skill", null).Completed += OnSkillDataLoad;
    }

    private void OnSkillDataLoad(AsyncOperationHandle<IList<SkillDataSO>> handle)
    {
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            foreach (var skill in handle.Result)
            {
                string skillName = skill.skillObj.GetComponent<EffectBase>().objName;//获取脚本对象名字
                // Several skills may share one projectile or explosion name. The check keeps the
                // first pool and skips the later ones.
                if (!ObjectPoolDictionary.ContainsKey(skillName))
                {
                    AddObjectPool(skillName, skill.skillObj, 4);//飞行物为个位数
                }
                //初始化爆炸特效对象池
                if (skill.explosionSO != null)
                {
                    string explostionName = skill.explosionSO.explosionGameObject.GetComponent<ExplosionBase>().ExplosionName;
                    if (!ObjectPoolDictionary.ContainsKey(explostionName))
                    {
                        AddObjectPool(explostionName, skill.explosionSO.explosionGameObject,7);
                    }
                }
            }
        }
        else
        {
            print("无法加载技能资源");
        }
    }

   

    /// <summary>
    /// 以ObjName名字为key创建一个对象池，并加入字典里
    /// 传入具体创建对象的方法，创建对象的出栈入栈销毁的方法
    /// 默认不进行集合检查，默认容量为10，最大数量为20
    /// </summary>
    /// <param name="objName">对象池标识</param>
    /// <param name="obj">要创建的对象</param>
    /// <param name="initCount">预填充数量</param>
    public void AddObjectPool( string objName, GameObject obj, int initCount)
    {
        // 创造一个新的池子对象
        ObjectPoolDictionary.Add(objName, new ObjectPool<GameObject>(
        () => GameObject.Instantiate(obj,transform),//池子为空创建对象放入池子
        (obj) => { obj.SetActive(true); },//从池子取出对象时激活
        (obj) => { obj.SetActive(false); },//对象归还池子时隐藏
        (obj) => { GameObject.Destroy(obj); },//池子达到上限需要丢弃对象
        false, 10, 20));//不开启集合检查（效率上会更高，仅特殊情况时才开启），默认容量10，对象池的上限20
        // 预填充池子：确保对象池有足够的可用对象
        PreFillPool(objName, initCount);
    }

    // 预填充池子：创建并释放对象，确保池中有足够的对象
    private void PreFillPool(string objName, int count)
    {
        // All objects are taken out before any go back, so each Get has to instantiate a new one.
        // With count 7, seven inactive instances end up in the pool; releasing inside the first
        // loop would reuse a single instance instead.
        GameObject[] tempObjects = new GameObject[count];

        // 获取对象并暂时保存
        for (int i = 0; i < count; i++)
        {
            tempObjects[i] = ObjectPoolDictionary[objName].Get();
        }

        // 释放对象回池中
        foreach (var obj in tempObjects)
        {
            ObjectPoolDictionary[objName].Release(obj);
        }
    }

    /// <summary>
    /// 根据对象名从池子中获取对象
    /// </summary>
    /// <param name="objName"></param>
    /// <returns></returns>
    public GameObject GetObjectFromPool(string objName)
    {
        // A name with no pool throws KeyNotFoundException, including a name whose Addressables
        // load has not completed yet.
        return ObjectPoolDictionary[objName].Get();
    }
   
    /// <summary>
    /// 根据对象名将对象还到池里
    /// </summary>
    /// <param name="objName"></param>
    /// <param name="go"></param>
    public void ReturnObjectToPool(string objName, GameObject go)
    {
        // The object is deactivated. If the pool already holds its maximum of 20 inactive objects,
        // it is destroyed instead.
        ObjectPoolDictionary[objName].Release(go);
    }
}
