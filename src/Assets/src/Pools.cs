/*
 * Keeps one stack of reusable objects for each concrete type, and creates that stack on the first
 * obtain. obtain pops a stored object and calls init(true), or builds a new one and calls
 * init(false). recycle calls recycled() and pushes the object onto the pool for its exact runtime
 * type.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public class Pools
{
	public interface Poolable
	{
		void init( bool isPooled);
		void recycled();
	}
	
	private static Dictionary<Type, Pool> pools = new Dictionary<Type, Pool>();
	
	public class Pool{
		private Type type;
		private Stack< Poolable> pooledObjects = new Stack<Poolable>();
		public Pool( Type type)
		{
			this.type = type;
		}
		static Type[] emptyTypes = new Type[0];
		static object[] emptyObjs = new object[0];
			
		public Poolable obtain()
		{
			Poolable po = null;
			if ( pooledObjects.Count != 0 ) {
				po = pooledObjects.Pop();
			}	
			if ( po == null) {
				// The type needs a public parameterless constructor.
				ConstructorInfo c = type.GetConstructor( Pools.Pool.emptyTypes);
				po = c.Invoke( Pools.Pool.emptyObjs) as Poolable;
				po.init( false);
			} else {
				po.init( true); 
			}
			return po;
								
		}
		
		public void recycle(Poolable obj) 
		{
			if ( type.IsInstanceOfType( obj)) {
				obj.recycled();
				pooledObjects.Push( obj);
			}
		}	
		
		public void clearAll() {
			pooledObjects.Clear();
		}
	}
	
	public static Poolable obtain( Type type)
	{
		if ( type == null) { return null; }
	
		if ( ! pools.ContainsKey( type)){
			Pool pool = new Pool( type);
			pools.Add( type, pool);
		}
	
		return pools[type].obtain();
	}
	
	public static void recycle(Poolable pooledObj)
	{
		// The lookup uses the exact runtime type, so an object of a type never obtained here has
		// no pool and is not stored.
		Type type = pooledObj.GetType();
		Pool pool;
		pools.TryGetValue(type, out pool);
		if ( pool != null){
			pool.recycle( pooledObj);
		}
	}
	
	public static void recycle<T>(T pooledObj) where T : Poolable
	{
		recycle((Poolable)pooledObj);
	}
	
	public static void clearAllPooledObj()
	{	
		foreach (Type type in pools.Keys) {
			pools[type].clearAll();
		}	
		GC.Collect();
	}
}
