using System;
using System.IO;
using System.Linq;
using Sprinkler;
using Xunit;

// These tests use both the data folder and the driver stand-in, which other classes use under
// their own collections, so no two collections run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sprinkler.Tests
{
    /// <summary>
    /// A unit registered on the driver stand-in, and the route tree (ConnectList)
    /// as the drag managers change it. Files go to Define's folder beside Sprinkler.exe.
    /// MyAppData (and so Add_Remote's group info, Add_RemoteXML and GetRouteInfo) reads
    /// Application.Current, which Mono cannot load, so those steps are not reached here.
    /// </summary>
    [Collection("Data folder")]
    public class RegistrationTests
    {
        public RegistrationTests()
        {
            Define def = new Define();
            Directory.CreateDirectory(def._xmlDirPath);
            File.Delete(def.connectInfo_Xml);
        }

        [Fact]
        public void WaitingUnitIsRegisteredAsComStateDlgsWorkerDoes()
        {
            DeviceTests.Device("dongle 1001 1 1 5\nunit 2004 0 0 0 -60 90\n");
            RemoteData remote = new RemoteData();
            remote.Name = "畑1";
            int err = 0;

            // RemoteInfoCollection.Add_Remote's steps (NewRemote passes no repeater list): the
            // dongle's route, the unit's new IDs, then its clock over dongle -> unit.
            RemoteCom remoteCom = new RemoteCom();
            Assert.Equal(100, remoteCom.SetRegistRoute(remote, null, ref err));
            remote.Data.GroupID = 1; remote.Data.ChannelID = 5; remote.Data.AddrID = 3;
            Assert.True(remoteCom.SetDeviceInfo_Com(remote.Data, ref err));
            ComFunc_USB usb = new ComFunc_USB();
            usb.SetRouteInfo(1, 5, 2, new byte[] { 1, 3 });
            Assert.True(usb.SetTime(ref err));

            // Add_RemoteXML then puts the unit in the route tree between its two end entries.
            new ConnectList().Add_Remote(remote);
            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(new Define().connectInfo_Xml).GetXMLObject();
            Assert.Equal(new[] { "親機", "子機" }, read[0].Connect.Select(c => c.Name));
            Environment.SetEnvironmentVariable("TDWATERSP_DEVICE_FILE", null);
        }

        [Fact]
        public void DroppedRepeaterIsSavedToRegistInfoAndReadBack()
        {
            Define def = new Define();
            ConnectList list = new ConnectList();

            RemoteData remote = new RemoteData();
            remote.Name = "畑1";
            // A unit dropped on the empty tree (MyDragAndDropManager_ListView).
            list.Add_Remote(remote);
            RepeaterData repeater = new RepeaterData();
            repeater.Name = "中継1";
            // A repeater dropped on the unit's "子機" row goes in before it.
            list.Insert_Repeater(repeater, list[0].Connect[1]);
            // Every entry names its unit, the end entries too, as the file gives them back.
            Assert.All(list[0].Connect, c => Assert.Equal("畑1", c.Parent));

            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml).GetXMLObject();

            Assert.Single(read);
            Assert.Equal("畑1", read[0].Name);
            Assert.Equal(new[] { "親機", "中継1", "子機" }, read[0].Connect.Select(c => c.Name));
            Assert.Equal("畑1", read[0].Connect[1].Parent);
        }

        [Fact]
        public void MovedRepeaterKeepsTheEndEntriesAndIsSaved()
        {
            Define def = new Define();
            ConnectList list = new ConnectList();
            RemoteData remote = new RemoteData();
            remote.Name = "畑1";
            list.Add_Remote(remote);
            foreach (string name in new[] { "中継1", "中継2" })
            {
                RepeaterData repeater = new RepeaterData();
                repeater.Name = name;
                list.Insert_Repeater(repeater, list[0].Connect[list[0].Connect.Count - 1]);
            }

            // Tree drag of 中継2 onto 中継1 (MyDragAndDropManager_TreeView); the ends never move.
            Assert.True(list.Move_Repeater(list[0].Connect[2], list[0].Connect[1]));
            Assert.False(list.Remove_Repeater(list[0].Connect[3]));
            Assert.False(list.Move_Repeater(list[0].Connect[0], list[0].Connect[1]));
            // A repeater the unit doesn't list removes nothing.
            Assert.False(list.Remove_Repeater(new Connect_Repeater { Name = "中継9", Parent = "畑1" }));

            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml).GetXMLObject();
            Assert.Equal(new[] { "親機", "中継2", "中継1", "子機" }, read[0].Connect.Select(c => c.Name));
        }

        [Fact]
        public void RepeaterAddedToAUnitBelongsToThatUnit()
        {
            ConnectList list = new ConnectList();
            RemoteData remote1 = new RemoteData { Name = "畑1" };
            list.Add_Remote(remote1);
            list.Add_Remote(new RemoteData { Name = "畑2" });

            // ComStateDlg's worker, registering a unit through a repeater, adds it to the unit.
            list.Insert_Repeater(new RepeaterData { Name = "中継1" }, remote1);
            Assert.Equal("畑1", list[0].Connect[1].Parent);
            // An entry of 畑1 put before 畑2's "子機" is a new one of 畑2's.
            list.Insert_Repeater(list[0].Connect[1], list[1].Connect[1]);
            Assert.Equal(new[] { "畑1", "畑2" }, new[] { list[0].Connect[1].Parent, list[1].Connect[1].Parent });

            Assert.True(list.Remove_Repeater(list[0].Connect[1]));
            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(new Define().connectInfo_Xml).GetXMLObject();
            Assert.Equal(new[] { "親機", "子機" }, read[0].Connect.Select(c => c.Name));
            Assert.Equal(new[] { "親機", "中継1", "子機" }, read[1].Connect.Select(c => c.Name));
        }
    }
}
