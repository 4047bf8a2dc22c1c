/*
 * Exercises scene-free services directly: the AES and 3DES ciphers and the SHA-1 hash, the
 * Logistic registry that routes orders to named factories and packages to registered customers,
 * the MessageBus with exact-type delivery, and ExtendedMonoBehaviour's OnStartAndEnable hook. The
 * nested Factory, Customer and Handler classes only record calls in lists, so tests can assert on
 * order and count. Logged errors are read from the inherited errors list. Only the last test
 * builds a scene through EngineHost, and it steps one frame before asserting.
 */
using System.Collections.Generic;
using MiteTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 23 to 26: what the scripts offer without a scene of the start.</summary>
    public class NoSceneTests : EngineTest
    {
        [Fact]
        public void CryptsGiveBackWhatTheyEncryptedAndHashIsUpperHexSha1()
        {
            // The text spans more than one cipher block, so the round trip covers data longer than
            // a single block.
            string longText = "User e-mail: someone@example.com, a text longer than one block of the cipher.";
            var aes = new CryptAES();
            Assert.Equal(longText, aes.Decrypt(aes.Encrypt(longText)));
            // Without this check, an encryption that returned its input unchanged would still pass
            // the round trip.
            Assert.NotEqual(longText, aes.Encrypt(longText));

            var des = new Crypt3DES(new SecurityOptions { Password = "pass" });
            Assert.Equal(longText, des.Decrypt(des.Encrypt(longText)));

            // The expected value is the SHA-1 digest of "abc" as upper-case hex: 40 characters for
            // 20 bytes.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", new HashSHA1().GetHash("abc"));
        }

        class Factory : IHandleFactory
        {
            public List<string> orders = new List<string>();
            public void OnOrder(string factoryName, IHandleCustomer customer) { orders.Add(factoryName); }
        }

        class Customer : IHandleCustomer
        {
            public List<Package> packages = new List<Package>();
            public void OnDispatch(Package package) { packages.Add(package); }
        }

        [Fact]
        public void LogisticRoutesOrdersToNamedFactoriesAndPackagesToRegisteredCustomers()
        {
            var logistic = new Logistic();
            var factory = new Factory();
            var customer = new Customer();
            var stranger = new Customer();
            logistic.RegisterFactory("fuses", factory);
            logistic.RegisterCustomer(customer);
            // A second factory under an existing name and a second registration of the same
            // customer each log one error, giving the count of 2. The first factory keeps the
            // name, as the orders check below shows.
            logistic.RegisterFactory("fuses", new Factory());
            logistic.RegisterCustomer(customer);
            Assert.Equal(2, errors.Count);

            logistic.Order(customer, "fuses");
            // No factory is registered as screws, so this order reaches nobody and the list holds
            // only fuses.
            logistic.Order(customer, "screws");
            Assert.Equal(new[] { "fuses" }, factory.orders);

            var package = new Package { factory = "fuses", content = "fuse" };
            logistic.Post(customer, package);
            // The stranger never registered, so nothing is delivered to it, and the registered
            // customer gets the package exactly once.
            logistic.Post(stranger, package);
            Assert.Same(package, Assert.Single(customer.packages));
            Assert.Empty(stranger.packages);
        }

        class Base { }
        class Derived : Base { }

        class Handler : IHandleMessage<Base>
        {
            public List<string> log;
            public string id;
            public void OnMessage(Base message) { log.Add(id); }
        }

        [Fact]
        public void BusDeliversByExactTypeInOrderAndPostDirectReachesOneSubscriber()
        {
            var bus = new MessageBus();
            var log = new List<string>();
            var first = new Handler { log = log, id = "first" };
            var second = new Handler { log = log, id = "second" };
            bus.Subscribe(first);
            bus.Subscribe(second);

            bus.Post(new Base());
            // Derived is a Base, but the bus matches the exact message type. Only the Base post is
            // logged, once per handler in subscription order.
            bus.Post(new Derived());
            Assert.Equal(new[] { "first", "second" }, log);

            // PostDirect reaches only the given subscriber, so one more "second" is appended.
            bus.PostDirect(second, new Base());
            Assert.Equal(new[] { "first", "second", "second" }, log);

            bus.Unsubscribe(first);
            bus.Post(new Base());
            Assert.Equal(new[] { "first", "second", "second", "second" }, log);
        }

        class Counter : ExtendedMonoBehaviour
        {
            public int count;
            protected override void OnStartAndEnable() { count++; }
        }

        [Fact]
        public void OnStartAndEnableRunsAtStartAndAtEachLaterEnable()
        {
            Counter counter = null;
            // The builder runs when the scene loads. One Step then lets Start run, which makes the
            // first count.
            EngineHost.RegisterScene("Counter", () => counter = new GameObject("Counter").AddComponent<Counter>());
            SceneManager.LoadScene("Counter");
            EngineHost.Step();
            Assert.Equal(1, counter.count);

            // Disabling and re-enabling the object calls the hook once more, bringing the count to
            // 2.
            counter.gameObject.SetActive(false);
            counter.gameObject.SetActive(true);
            Assert.Equal(2, counter.count);
        }
    }
}
