using System;
using DorreMex.Framework.DebugTools;
using DorreMex.Framework.PatternsAndStructures;
using FlyingWormConsole3;
using UnityEngine;
using Xunit;

namespace Photosphere.Tests.Base;

public class ObjectPoolTests
{
    public ObjectPoolTests() { EngineLoop.Reset(); }

    private static ObjectPool Pool(int count, ObjectPool.ExtensionMethod growth)
    {
        GameObject prefab = GameObject.CreatePrefab("Spark", false);
        prefab.AddComponent<PooledParticle>();
        return Scene.Place<ObjectPool>("Pool", p => { p.m_PooledObject = prefab; p.m_InitialCount = count; p.m_ExtensionMethod = growth; });
    }

    [Fact]
    public void Pool_HandsOutGrowsAndTakesBackAStoppedParticle()
    {
        ObjectPool pool = Pool(2, ObjectPool.ExtensionMethod.Add);
        Assert.Equal(2, pool.transform.childCount);
        GameObject a = pool.PoolTake();
        GameObject b = pool.PoolTake();
        GameObject c = pool.PoolTake();
        Assert.True(a.activeSelf && b.activeSelf && c.activeSelf);
        Assert.Equal(3, pool.transform.childCount);
        Assert.Equal("Spark(Clone)", c.name);

        b.SendMessage("OnParticleSystemStopped");
        Assert.False(b.activeSelf);
        pool.PoolReturn(a);
        Assert.Same(b, pool.PoolTake());
        Assert.Same(a, pool.PoolTake());
        Assert.Equal(3, pool.transform.childCount);
    }

    [Fact]
    public void Pool_DoublesByTheInitialCountAndCannotGrowFromZero()
    {
        ObjectPool pool = Pool(2, ObjectPool.ExtensionMethod.Double);
        pool.PoolTake();
        pool.PoolTake();
        pool.PoolTake();
        Assert.Equal(4, pool.transform.childCount);

        ObjectPool empty = Pool(0, ObjectPool.ExtensionMethod.Double);
        Assert.Throws<InvalidOperationException>(() => empty.PoolTake());
    }

    [Fact]
    public void ClearReturnsEveryTakenObjectAndHardClearDestroysThem()
    {
        ObjectPool pool = Pool(3, ObjectPool.ExtensionMethod.Add);
        GameObject a = pool.PoolTake();
        GameObject b = pool.PoolTake();
        pool.Clear();
        Assert.False(a.activeSelf || b.activeSelf);
        pool.PoolTake();
        pool.HardClear();
        EngineLoop.RunFrame();
        Assert.Equal(0, pool.transform.childCount);
        Assert.True(a == null);
    }
}

public class SingletonTests
{
    public SingletonTests() { EngineLoop.Reset(); }

    private class Registry
    {
        public static int s_Made;
        public Registry() { s_Made++; }
    }

    [Fact]
    public void Instance_FindsOrCreatesTheSceneObjectAndPlainClassesAreMadeOnce()
    {
        MasterMonoBehaviour placed = Scene.Place<MasterMonoBehaviour>("Master");
        Assert.Same(placed, MasterMonoBehaviour.Instance);

        EngineLoop.Reset();
        MasterMonoBehaviour made = MasterMonoBehaviour.Instance;
        Assert.Equal("(singleton) " + typeof(MasterMonoBehaviour), made.name);
        Assert.Same(made, MasterMonoBehaviour.Instance);

        Assert.Same(Singleton<Registry>.Instance, Singleton<Registry>.Instance);
        Assert.Equal(1, Registry.s_Made);
    }

    [Fact]
    public void Instance_WarnsOnDuplicatesAndIsRemadeAfterDestroy()
    {
        MasterMonoBehaviour first = Scene.Place<MasterMonoBehaviour>("First");
        Scene.Place<MasterMonoBehaviour>("Second");
        Assert.Same(first, MasterMonoBehaviour.Instance);
        Assert.StartsWith("[Singleton] Something went really wrong", Debug.messages[Debug.messages.Count - 1].Value);

        EngineLoop.Reset();
        MasterMonoBehaviour made = MasterMonoBehaviour.Instance;
        UnityEngine.Object.Destroy(made.gameObject);
        EngineLoop.RunFrame();
        Assert.False(MasterMonoBehaviour.IsCreated());
        Assert.NotSame(made, MasterMonoBehaviour.Instance);
    }
}

public class DebugHooksTests
{
    [Fact]
    public void ConsoleHooksRunAsWrittenAndLogNothing()
    {
        EngineLoop.Reset();
        Debug.messages.Clear();
        ConsoleProDebug.Clear();
        ConsoleProDebug.LogToFilter("log", "filter");
        ConsoleProDebug.Watch("name", "value");
        Scene.Place<ConsoleProRemoteServer>("Console");
        EngineLoop.RunFrame();
        Assert.Empty(Debug.messages);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
