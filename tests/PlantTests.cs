/*
 * Tests Bone Meal and the Meal Bag on plants: the normal use, each refusal message, the stacking
 * rules in GrowthBoostStore, faster growth, the tint on boosted plants and the radius ring under
 * the player. Most tests place plants at a fresh Game.NewSite, aim, call Game.Use and read HUD
 * lines and the slot count before and after. AssertRefused bundles that pattern and is shared with
 * PieceTests; Shown and Pass sleep in real time before running a frame.
 */
using System.Collections.Generic;
using System.Reflection;
using AllTheBones.Configuration;
using AllTheBones.Systems;
using UnityEngine;
using Xunit;

namespace AllTheBones.Tests
{
    public class PlantTests
    {
        [Fact]
        public void BoneMealOnTheAimedPlantAddsOneStackAndUsesOneItem()
        {
            // 3000 is the plant's grow time; the message shows one stack out of a cap of five.
            Plant plant = Game.World.AddPlant("meal_target", Game.NewSite() + new Vector3(2f, 0f, 0f), 3000f);
            Game.World.Aim(plant.transform.position);
            int before = Game.Count(Game.BoneMealSlot);

            Assert.Contains("[HUD TopLeft] Bone Meal applied. Growth time reduced by 20% (1/5).", Game.Use(Game.BoneMealSlot));
            Assert.Equal(1, GrowthBoostStore.GetStacks(plant.m_nview));
            Assert.Equal(Constants.GrowthSourceBoneMeal, GrowthBoostStore.GetSource(plant.m_nview));
            Assert.Equal(before - 1, Game.Count(Game.BoneMealSlot));
        }

        [Fact]
        public void BoneMealIsRefusedWithItsMessageAndKept()
        {
            Vector3 site = Game.NewSite();
            Plant maxed = Game.World.AddPlant("meal_maxed", site + new Vector3(2f, 0f, 0f), 3000f);
            // Five stacks reach the Bone Meal cap, so a sixth is refused.
            for (int i = 0; i < 5; i++)
            {
                GrowthBoostStore.TryApply(maxed.m_nview, Constants.GrowthSourceBoneMeal);
            }

            Plant bagged = Game.World.AddPlant("meal_bagged", site + new Vector3(-2f, 0f, 0f), 3000f);
            // A Meal Bag boost blocks Bone Meal with the same message as the cap.
            GrowthBoostStore.TryApply(bagged.m_nview, Constants.GrowthSourceMealBag);
            // A grow time of 0 makes this plant count as fully grown.
            Plant grown = Game.World.AddPlant("meal_grown", site + new Vector3(0f, 0f, 2f), 0f);
            // A plain object with a Pickable and a Collider counts as a fully grown crop.
            var crop = new GameObject("Barley");
            crop.transform.position = site + new Vector3(0f, 0f, -2f);
            crop.AddComponent<Pickable>();
            crop.AddComponent<Collider>();
            // A clone of the example world's Barley prefab, placed and switched on, is also fully
            // grown.
            GameObject spawned = Object.Instantiate(Example.World.Named("Barley"));
            spawned.transform.position = site + new Vector3(-1.5f, 0f, -1.5f);
            spawned.SetActive(true);
            // Only a Collider: the refusal names the object, stump.
            var rock = new GameObject("stump");
            rock.transform.position = site + new Vector3(1.5f, 0f, 1.5f);
            rock.AddComponent<Collider>();

            AssertRefused(Game.BoneMealSlot, maxed.transform.position, "This plant is already growing as fast as it can.");
            AssertRefused(Game.BoneMealSlot, bagged.transform.position, "This plant is already growing as fast as it can.");
            AssertRefused(Game.BoneMealSlot, grown.transform.position, "This plant is already fully grown.");
            AssertRefused(Game.BoneMealSlot, crop.transform.position, "This plant is already fully grown.");
            AssertRefused(Game.BoneMealSlot, spawned.transform.position, "This plant is already fully grown.");
            AssertRefused(Game.BoneMealSlot, rock.transform.position, "Bone Meal can't be used on stump.");
            // 10 m up there is nothing to aim at, and the message asks what to use it on.
            AssertRefused(Game.BoneMealSlot, site + new Vector3(0f, 10f, 0f), "Use Bone Meal on what?");
            // Refusals left the maxed plant at its five stacks.
            Assert.Equal(5, GrowthBoostStore.GetStacks(maxed.m_nview));
        }

        [Fact]
        public void MealBagBoostsEachGrowingPlantWithinThreeMetresOnce()
        {
            Vector3 site = Game.NewSite();
            Plant near = Game.World.AddPlant("bag_near", site + new Vector3(1f, 0f, 0f), 3000f);
            // At 2.9 m this plant is just inside the 3 m.
            Plant edge = Game.World.AddPlant("bag_edge", site + new Vector3(0f, 0f, -2.9f), 3000f);
            // Its collider reaches into the 3 m, but its root lies beyond them.
            Plant beyond = Game.World.AddPlant("bag_beyond", site + new Vector3(3.2f, 0f, 0f), 3000f);
            int before = Game.Count(Game.MealBagSlot);

            // One bag boosts two plants; the one beyond is left out.
            Assert.Contains("[HUD TopLeft] Meal Bag applied to 2 plant(s). Growth time reduced by 20%.", Game.Use(Game.MealBagSlot));
            Assert.Equal(before - 1, Game.Count(Game.MealBagSlot));
            Assert.Equal(Constants.GrowthSourceMealBag, GrowthBoostStore.GetSource(near.m_nview));
            Assert.Equal(1, GrowthBoostStore.GetStacks(edge.m_nview));
            Assert.Equal(0, GrowthBoostStore.GetStacks(beyond.m_nview));
        }

        [Fact]
        public void MealBagIsRefusedWithItsMessageAndKept()
        {
            Vector3 site = Game.NewSite();
            AssertRefused(Game.MealBagSlot, site, "There are no plants close enough.");
            Plant plant = Game.World.AddPlant("bag_boosted", site + new Vector3(1f, 0f, 0f), 3000f);
            GrowthBoostStore.TryApply(plant.m_nview, Constants.GrowthSourceMealBag);
            // With only an already boosted plant in reach, the bag reports the cap message.
            AssertRefused(Game.MealBagSlot, site, "This plant is already growing as fast as it can.");
            Game.World.AddPlant("bag_grown", site + new Vector3(-1f, 0f, 0f), 0f);
            // With both a boosted and a grown plant in reach, the fully-grown message is the one
            // shown.
            AssertRefused(Game.MealBagSlot, site, "This plant is already fully grown.");
            Assert.Equal(1, GrowthBoostStore.GetStacks(plant.m_nview));
        }

        [Fact]
        public void OtherItemsAndOtherUsersGoToTheGamesOwnUse()
        {
            Game.NewSite();
            // Ivory Powder is not handled here, so the game's own Center message appears, not a
            // TopLeft one.
            Assert.Contains("[HUD Center] Use Ivory Powder on what?", Game.Use(Game.IvoryPowderSlot));

            Humanoid troll = new GameObject("troll").AddComponent<Humanoid>();
            ItemDrop.ItemData boneMeal = Game.Player.GetInventory().GetItemAt(Game.BoneMealSlot, 0);
            int before = boneMeal.m_stack;
            // A non-player Humanoid using Bone Meal also gets the game's own message, and the
            // stack is untouched.
            Assert.Contains("[HUD Center] Use Bone Meal on what?", Game.Capture(() => troll.UseItem(troll.GetInventory(), boneMeal, false)));
            Assert.Equal(before, boneMeal.m_stack);
        }

        [Fact]
        public void GrowthBoostsStackOnlyOnTheirOwnSourceUpToTheirCaps()
        {
            ZNetView boneMeal = new GameObject("view").AddComponent<ZNetView>();
            ZNetView mealBag = new GameObject("view").AddComponent<ZNetView>();

            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(GrowthApplyResult.Applied, GrowthBoostStore.TryApply(boneMeal, Constants.GrowthSourceBoneMeal));
            }

            // The sixth Bone Meal hits the cap of five; a Meal Bag on the same view is refused as
            // another source.
            Assert.Equal(GrowthApplyResult.AtMaximum, GrowthBoostStore.TryApply(boneMeal, Constants.GrowthSourceBoneMeal));
            Assert.Equal(GrowthApplyResult.OtherSource, GrowthBoostStore.TryApply(boneMeal, Constants.GrowthSourceMealBag));
            // Meal Bag's cap is one stack, and Bone Meal is then refused on it as another source.
            Assert.Equal(GrowthApplyResult.Applied, GrowthBoostStore.TryApply(mealBag, Constants.GrowthSourceMealBag));
            Assert.Equal(GrowthApplyResult.AtMaximum, GrowthBoostStore.TryApply(mealBag, Constants.GrowthSourceMealBag));
            Assert.Equal(GrowthApplyResult.OtherSource, GrowthBoostStore.TryApply(mealBag, Constants.GrowthSourceBoneMeal));
            Assert.Equal(5, GrowthBoostStore.GetStacks(boneMeal));
            Assert.Equal(1, GrowthBoostStore.GetStacks(mealBag));
            // Applying leaves the view's ZDO owned by the local peer.
            Assert.Equal(ZNetView.LocalPeer, mealBag.GetZDO().m_owner);
        }

        [Fact]
        public void ABoostedPlantGrowsSoonerByEachStack()
        {
            Vector3 site = Game.NewSite();
            Plant boosted = Game.World.AddPlant("grow_boosted", site + new Vector3(1f, 0f, 0f), 3000f);
            Plant plain = Game.World.AddPlant("grow_plain", site + new Vector3(-1f, 0f, 0f), 3000f);
            GrowthBoostStore.TryApply(boosted.m_nview, Constants.GrowthSourceBoneMeal);
            GrowthBoostStore.TryApply(boosted.m_nview, Constants.GrowthSourceBoneMeal);

            // 3000 × 0.8 × 0.8 = 1920 for two stacks; the unboosted plant keeps 3000.
            Assert.Equal(1920f, boosted.GetGrowTime(), 2);
            Assert.Equal(3000f, plain.GetGrowTime());
            // Moving the network clock 0.5 s past 1920 makes only the boosted plant mature.
            ZNet.m_time += 1920.5;
            Assert.True(GrowthBoostStore.IsMature(boosted));
            Assert.False(GrowthBoostStore.IsMature(plain));
        }

        [Fact]
        public void BoostedPlantsAreTintedOnceAndDestroyedOnesDropOut()
        {
            Vector3 site = Game.NewSite();
            Plant marked = Game.World.AddPlant("tint_marked", site + new Vector3(1f, 0f, 0f), 3000f);
            Plant passed = Game.World.AddPlant("tint_passed", site + new Vector3(-1f, 0f, 0f), 3000f);
            Plant plain = Game.World.AddPlant("tint_plain", site + new Vector3(0f, 0f, 1f), 3000f);
            Plant gone = Game.World.AddPlant("tint_gone", site + new Vector3(0f, 0f, -1f), 3000f);
            Color green = plain.GetComponent<Renderer>().sharedMaterial.color;
            // TryApply tints at once: the colour moves 45 % of the way from the plant's green to
            // PlantTint.
            GrowthBoostStore.TryApply(marked.m_nview, Constants.GrowthSourceBoneMeal);
            // Stacks that arrive with the ZDO, as from another player, wait for the one-second pass.
            passed.m_nview.GetZDO().Set(Constants.GrowthCountHash, 1);
            Material tinted = marked.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal(Color.Lerp(green, Constants.PlantTint, 0.45f), tinted.color);
            // Before a pass, the plant boosted only through its ZDO is still green.
            Assert.Equal(green, passed.GetComponent<Renderer>().sharedMaterial.color);

            Object.Destroy(gone.gameObject);
            // The first pass gives passed the same colour and drops the destroyed plant from the
            // private loaded list, read by reflection.
            Pass();
            Assert.Equal(tinted.color, passed.GetComponent<Renderer>().sharedMaterial.color);
            var loaded = (List<Plant>)typeof(BoostedPlantTint).GetField("loaded", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.DoesNotContain(gone, loaded, ReferenceEqualityComparer.Instance);
            Assert.Contains(passed, loaded);
            // A second pass must change nothing: marked keeps the same material object, passed is
            // not tinted again, and the unboosted plant stays green.
            Pass();
            Assert.Same(tinted, marked.GetComponent<Renderer>().sharedMaterial);
            Assert.Equal(tinted.color, passed.GetComponent<Renderer>().sharedMaterial.color);
            Assert.Equal(green, plain.GetComponent<Renderer>().sharedMaterial.color);
        }

        [Fact]
        public void TheRingShowsAtTheGroundUnderThePlayerWhileAMealBagIsInTheHotbar()
        {
            Vector3 site = Game.NewSite();
            Game.Player.transform.position = site + new Vector3(0f, 1.2f, 0f);
            LineRenderer ring = Shown();
            // The ring sits 0.06 m above the ground point under the player, not at the player's
            // 1.2 m.
            Assert.Equal(site + new Vector3(0f, 0.06f, 0f), ring.transform.position);
            // A first point 3 m from the ring's origin gives the radius; loop closes the circle.
            Assert.Equal(3f, ring.GetPosition(0).magnitude, 3);
            Assert.True(ring.loop);

            Inventory inventory = Game.Player.GetInventory();
            ItemDrop.ItemData bag = inventory.GetItemAt(Game.MealBagSlot, 0);
            // With 1 as the last argument the ring hides, and with 0 it shows again, so where the
            // bag sits decides it.
            inventory.AddItem(bag, Game.MealBagSlot, 1);
            Assert.False(Shown().enabled);
            inventory.AddItem(bag, Game.MealBagSlot, 0);
            Assert.True(Shown().enabled);
            // Being dead hides the ring; coming back to life shows it again.
            Game.Player.m_dead = true;
            Assert.False(Shown().enabled);
            Game.Player.m_dead = false;
            Assert.True(Shown().enabled);
        }

        private static LineRenderer Shown()
        {
            // Waits 300 ms of real time before the frame runs, then finds the ring by its
            // GameObject name.
            System.Threading.Thread.Sleep(300);
            Frame.Run();
            return GameObject.Find("AllTheBones_MealBagRadius").GetComponent<LineRenderer>();
        }

        /// <summary>Waits out the tint's one-second throttle and runs a frame.</summary>
        private static void Pass()
        {
            // 1100 ms clears the one second with 100 ms to spare.
            System.Threading.Thread.Sleep(1100);
            Frame.Run();
        }

        /// <summary>
        /// Aims at a point, uses the slot and expects the refusal on the TopLeft HUD with the
        /// slot's count unchanged; PieceTests calls it too.
        /// </summary>
        internal static void AssertRefused(int slot, Vector3 aim, string message)
        {
            Game.World.Aim(aim);
            int before = Game.Count(slot);
            Assert.Contains("[HUD TopLeft] " + message, Game.Use(slot));
            Assert.Equal(before, Game.Count(slot));
        }
    }
}
