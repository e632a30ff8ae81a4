/*
 * Collections of NMEA messages in two forms, one typed with an IMessage element constraint and one
 * untyped. Both support adding, counting, indexing and conversion to another group class through
 * As.
 */
using System.Collections;
using System.Collections.Generic;

namespace drarovel.Nmea.Messages
{	
	public interface IGroup<T> : IEnumerable<T> where T : IMessage
	{
        void Add(T message);

		int Count { get; }

		GroupClass As<GroupClass>() where GroupClass : class, IGroup, new();

		T this[int index] { get; set; }
	}

	public interface IGroup : IEnumerable
	{
		void Add(IMessage message);
	
		int Count { get; }

		GroupClass As<GroupClass>() where GroupClass : class, IGroup, new();

		IMessage this[int index] { get; set; }
	}
}
