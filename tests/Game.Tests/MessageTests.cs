// J5 and J6: Messenger and Broadcaster.
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// This class has no World base and no scene. The tests use only the static Messenger and
	/// Broadcaster calls.
	/// </summary>
	public class MessageTests
	{
		readonly List<string> m_heard = new List<string>();

		/// <summary>
		/// Each overload records its arity and arguments. The delegate type of each AddListener
		/// call picks the matching overload.
		/// </summary>
		void Heard() { m_heard.Add("0"); }
		void Heard(int a) { m_heard.Add("1:" + a); }
		void Heard(int a, string b) { m_heard.Add("2:" + a + b); }
		void Heard(int a, string b, float c) { m_heard.Add("3:" + a + b + c); }

		[Fact]
		public void MessengerDeliversEachArityUntilRemoved()
		{
			// One name is used per arity, since a name is bound to a single signature, as
			// MessengerRefusesAnotherSignatureUnderOneName shows.
			Messenger.AddListener("t0", Heard);
			Messenger<int>.AddListener("t1", Heard);
			Messenger<int, string>.AddListener("t2", Heard);
			Messenger<int, string, float>.AddListener("t3", Heard);

			Messenger.Broadcast("t0", MessengerMode.REQUIRE_LISTENER);
			Messenger<int>.Broadcast("t1", 7);
			Messenger<int, string>.Broadcast("t2", 7, "x", MessengerMode.REQUIRE_LISTENER);
			Messenger<int, string, float>.Broadcast("t3", 7, "x", 1.5f, MessengerMode.REQUIRE_LISTENER);
			Assert.Equal(new[] { "0", "1:7", "2:7x", "3:7x1.5" }, m_heard);

			Messenger.RemoveListener("t0", Heard);
			Messenger<int>.RemoveListener("t1", Heard);
			Messenger<int, string>.RemoveListener("t2", Heard);
			Messenger<int, string, float>.RemoveListener("t3", Heard);
			// Once the listeners are removed, these broadcasts reach nobody. DONT_REQUIRE_LISTENER
			// keeps them from throwing, so the count stays at 4.
			Messenger.Broadcast("t0", MessengerMode.DONT_REQUIRE_LISTENER);
			Messenger<int, string, float>.Broadcast("t3", 7, "x", 1.5f, MessengerMode.DONT_REQUIRE_LISTENER);
			Assert.Equal(4, m_heard.Count);
		}

		[Fact]
		public void MessengerWithoutListenerThrowsOnlyWhenOneIsRequired()
		{
			// With no listener, DONT_REQUIRE_LISTENER returns quietly.
			Messenger.Broadcast("nobody", MessengerMode.DONT_REQUIRE_LISTENER);
			Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("nobody", MessengerMode.REQUIRE_LISTENER));
			// Without a mode, a listener is required.
			Assert.Throws<InvalidOperationException>(() => Messenger<int>.Broadcast("nobody", 1));
		}

		[Fact]
		public void MessengerRefusesAnotherSignatureUnderOneName()
		{
			// After "sig" is bound to int, adding, broadcasting or removing it with no arguments
			// throws, even when no listener is required.
			Messenger<int>.AddListener("sig", Heard);
			Assert.Throws<InvalidOperationException>(() => Messenger.AddListener("sig", Heard));
			Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("sig", MessengerMode.DONT_REQUIRE_LISTENER));
			Assert.Throws<InvalidOperationException>(() => Messenger.RemoveListener("sig", Heard));
			Messenger<int>.RemoveListener("sig", Heard);
			// The listener was already removed, so removing it a second time throws.
			Assert.Throws<InvalidOperationException>(() => Messenger<int>.RemoveListener("sig", Heard));
		}

		[Fact]
		public void BroadcasterDeliversUntilDisabledInOneTable()
		{
			// Broadcaster is tested the same way, using names that differ from the Messenger
			// tests.
			Broadcaster.EnableListener("b0", Heard);
			Broadcaster<int>.EnableListener("b1", Heard);
			Broadcaster.SendEvent("b0");
			Broadcaster<int>.SendEvent("b1", 3);
			Assert.Equal(new[] { "0", "1:3" }, m_heard);

			// One table: a name taken by Call refuses Call<int>, and sending it as Call<int> throws.
			Assert.Throws<InvalidOperationException>(() => Broadcaster<int>.EnableListener("b0", Heard));
			Assert.Throws<InvalidOperationException>(() => Broadcaster<int>.SendEvent("b0", 1, TypeOfMessage.dontRequireReceiver));

			Broadcaster.DisableListener("b0", Heard);
			Broadcaster<int>.DisableListener("b1", Heard);
			// After DisableListener, sending with dontRequireReceiver does nothing. The default
			// mode throws because a receiver is required.
			Broadcaster.SendEvent("b0", TypeOfMessage.dontRequireReceiver);
			Assert.Throws<InvalidOperationException>(() => Broadcaster.SendEvent("b0"));
			// Only the two deliveries made before the listeners were disabled are recorded.
			Assert.Equal(2, m_heard.Count);
		}
	}
}
