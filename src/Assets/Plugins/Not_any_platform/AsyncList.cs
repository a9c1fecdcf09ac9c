/// <summary>
/// 비동기 리스트.
/// 리스트 원소에서 다른 인덱스에 접근 안됨.
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads (enumeration, Find, FindAll, ForEach, Count) see only _elements. Add and Remove are queued
/// and take effect only in Synchronize, so the list can be changed while it is being iterated.
/// </summary>
public class AsyncList<T> : IEnumerable<T> {
	List<T> _pendings = new List<T>();
	List<T> _elements = new List<T>();
	
	List<T> _disposables = new List<T>();

	IEnumerator IEnumerable.GetEnumerator() {
		return _elements.GetEnumerator();
	}

	public void Add(T obj) {
		_pendings.Add(obj);
	}

	/// <summary>
	/// A pending item is dropped at once. A live item is only marked and stays visible until
	/// Synchronize.
	/// </summary>
	public void Remove(T obj) {
		if (_pendings.Contains(obj))
			_pendings.Remove(obj);

		if (_elements.Contains(obj) && _disposables.Contains(obj) == false)
			_disposables.Add(obj);
	}

	public void RemoveAll(Predicate<T> match) {
		_pendings.RemoveAll(match);
		_disposables.AddRange(_elements.FindAll(
			delegate(T item) {
				// Items that are already marked are skipped, so calling RemoveAll after Remove
				// does not queue them twice.
				return _disposables.Contains(item) == false && match(item) == true;
			}
		));
	}

	public void Clear() {
		_pendings.Clear();
		_elements.Clear();
		_disposables.Clear();
	}

	public void ForEach(Action<T> action) {
		_elements.ForEach(action);
	}

	public T Find(Predicate<T> match) {
		return _elements.Find(match);
	}

	public List<T> FindAll(Predicate<T> match) {
		return _elements.FindAll(match);
	}
	
	public IEnumerator<T> GetEnumerator () {
		return _elements.GetEnumerator();
	}

	public int Count {
		get {
			return _elements.Count;
		}
	}

	// Should be called on sync time among threads.

	/// <summary>
	/// Synchronize among threads to prevent error caused by async operation.
	/// </summary>
	public void Synchronize() {
		// Removals are applied before additions. An item that is removed and then added again
		// before this call therefore ends up present.
		foreach (T item in _disposables)
			_elements.Remove(item);
		_disposables.Clear();

		foreach (T item in _pendings)
			_elements.Add(item);
		_pendings.Clear();
	}
}
