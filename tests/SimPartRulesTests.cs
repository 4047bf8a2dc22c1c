/*
 * Checks SimPart's access and assembly rules on a scene built in code. The constructor registers a
 * Parts scene holding the services, config and controller objects and three hand-removable parts,
 * then wires the dependencies. The cover's access waits on the screw, the fuse's access on the
 * cover, and the screw's assembly on the cover. It loads the scene and waits 1.2 s so the first
 * access states settle. Tests then drive the parts through Remove, which hits the active model's
 * collider and waits, and through direct CanUnlock, CanAssembly, CanLock and Assembly calls.
 */
using MiteTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Example;
using static Example.Scenes;

namespace Tests
{
    /// <summary>SimPart's access rules on a screw, a cover under it and a fuse under the cover.</summary>
    public class SimPartRulesTests : EngineTest
    {
        SimPart _screw, _cover, _fuse;

        /// <summary>A part of the start's machine with a removable model, free of dependencies.</summary>
        static SimPart Part(string name)
        {
            // Remover gives the part a removable model named after it with a Model suffix, which
            // is the model Remove later hits.
            SimPart part = Scenes.Part(null, name, 0f, 0f, "Hand");
            Remover(part, name + "Model");
            return part;
        }

        public SimPartRulesTests()
        {
            EngineHost.RegisterScene("Parts", () =>
            {
                new GameObject("Services").AddComponent<ServicesInitializer>();
                new GameObject("Config").AddComponent<Config>();
                new GameObject("SimController").AddComponent<SimController>();
                _screw = Part("Screw");
                _cover = Part("Cover");
                _fuse = Part("Fuse");
                // Only the screw is free at first: the cover waits on it, the fuse waits on the
                // cover, and fitting the screw waits on the cover.
                Set(_cover, "_accessDepend", new[] { _screw });
                Set(_fuse, "_accessDepend", new[] { _cover });
                Set(_screw, "_assemblyDepend", new[] { _cover });
            });
            SceneManager.LoadScene("Parts");
            EngineHost.Wait(1.2f);
        }

        void Remove(SimPart part)
        {
            ((ISimModelCollider)part.activeModel).HitCollider();
            // The wait lets the removal or fitting finish before states are read.
            EngineHost.Wait(1.1f);
        }

        [Fact]
        public void DisassemblyOpensTheChainOfAccessDependencies()
        {
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, _screw.accessState);
            Assert.Equal(SimPart.AccessState.Lock, _cover.accessState);
            Assert.Equal(SimPart.AccessState.Lock, _fuse.accessState);
            // The cover can't unlock while the screw it depends on is still in.
            Assert.False(_cover.CanUnlock());

            Remove(_screw);
            Assert.Equal("Unbind", _screw.modelState);
            Assert.Equal(SimPart.AccessState.Unlock, _screw.accessState);
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, _cover.accessState);
            Assert.Equal(SimPart.AccessState.Lock, _fuse.accessState);
            Assert.True(_cover.CanUnlock());

            Remove(_cover);
            // Removing the cover in turn opens the fuse, the last link of the chain.
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, _fuse.accessState);
        }

        [Fact]
        public void AssemblyWaitsForAssemblyDependenciesToBeLocked()
        {
            Remove(_screw);
            Remove(_cover);

            // The screw's cover is out: the screw can't be fitted and stays unlocked.
            Assert.False(_screw.CanAssembly());
            Assert.False(_screw.CanLock());
            _screw.Assembly(_screw.activeModel);
            // Assembly on a part whose assembly dependency isn't locked leaves it Unlock.
            Assert.Equal(SimPart.AccessState.Unlock, _screw.accessState);

            // The cover has no assembly dependency: with the screw out it waits to be fitted.
            Assert.True(_cover.CanAssembly());
            _cover.Assembly(_cover.activeModel);
            Assert.Equal(SimPart.AccessState.ReadyToActionOrUnlock, _cover.accessState);
            // Hitting the fitted cover's collider now seats it, so it reads Bind and is back in
            // Disassembly.
            Remove(_cover);
            Assert.Equal("Bind", _cover.modelState);
            Assert.Equal(SimPart.WorkState.Disassembly, _cover.workState);

            // Seated again, the cover lets the screw in.
            Assert.True(_screw.CanAssembly());
            _screw.Assembly(_screw.activeModel);
            Assert.Equal(SimPart.AccessState.ReadyToActionOrUnlock, _screw.accessState);
        }

        [Fact]
        public void CanLockNeedsEveryAssemblyDependencyExactlyLocked()
        {
            Remove(_screw);
            Assert.Equal(SimPart.AccessState.ReadyToActionOrLock, _cover.accessState);
            Assert.True(_screw.CanAssembly());
            // With the screw out, the cover is ReadyToActionOrLock rather than locked. The screw
            // can be assembled but not locked, and the cover, still seated, can't be assembled.
            Assert.False(_screw.CanLock());
            Assert.False(_cover.CanAssembly());
        }
    }
}
