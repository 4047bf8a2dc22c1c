/*
 * Matches customers to named factories and delivers packages back to them. A customer calls Order
 * with a factory name, and the factory registered under that name gets OnOrder with the name and
 * the customer. Post later hands a Package to the customer's OnDispatch. Customers and factories
 * sit in separate registries, and each registry is guarded by a lock on its own collection, so
 * registration and delivery may come from several threads. Orders to unknown names and posts to
 * unregistered customers are dropped with no log, while duplicate or missing registrations only
 * log an error.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiteTix
{
    public class Logistic
    {
        /// <summary>
        /// Keyed by the name that callers pass to Order. One factory object may be registered under
        /// several names, and OnOrder receives the name so the factory can tell them apart.
        /// </summary>
        private IDictionary<string, IHandleFactory> m_factories;
        private IList<IHandleCustomer> m_customers;

        public Logistic()
        {
            m_factories = new Dictionary<string, IHandleFactory>();
            m_customers = new List<IHandleCustomer>();
        }

        public void RegisterCustomer(IHandleCustomer customer)
        {
            lock (m_customers)
            {
                // Contains uses the customer's Equals, so a second registration of an equal
                // customer is refused and the first entry is kept.
                if (!m_customers.Contains(customer))
                {
                    m_customers.Add(customer);
                }
                else
                {
                    Debug.LogError("Próba ponowenej rejestracji <customer>");
                }
            }
        }

        public void UnregisterCustomer(IHandleCustomer customer)
        {
            lock (m_customers)
            {
                if (m_customers.Contains(customer))
                {
                    m_customers.Remove(customer);
                }
                else
                {
                    Debug.LogError("Próba wyrejstrowania niezarejstrowanego <customer>");
                }
            }
        }

        public void RegisterFactory(string factoryName, IHandleFactory factory)
        {
            lock (m_factories)
            {
                if (!m_factories.ContainsKey(factoryName))
                {
                    m_factories.Add(factoryName, factory);
                }
                else
                {
                    Debug.LogError("Próba ponowenej rejestracji <factory>");
                }
            }
        }

        public void UnregisterFactory(string factoryName)
        {
            lock (m_factories)
            {
                if (m_factories.ContainsKey(factoryName))
                {
                    m_factories.Remove(factoryName);
                }
                else
                {
                    Debug.LogError("Próba wyrejstrowania niezarejstrowanego <factory>");
                }
            }
        }

        public void Order(IHandleCustomer customer, string factoryName)
        {
            lock (m_factories)
            {
                IHandleFactory factory;

                // The registry lock stays held while OnOrder runs, so an unregister of any factory
                // from another thread waits until the order has been handled.
                if (m_factories.TryGetValue(factoryName, out factory))
                {
                    factory.OnOrder(factoryName, customer);
                }
            }
        }

        public void Post(IHandleCustomer customer, Package package)
        {
            lock (m_customers)
            {
                // Delivery happens under the customer lock, so UnregisterCustomer on another
                // thread waits until OnDispatch returns.
                if (m_customers.Contains(customer))
                {
                    customer.OnDispatch(package);
                }
            }
        }
    }

    public class Package
    {
        public string factory;
        public string content;

        public Package() { }
    }

}
