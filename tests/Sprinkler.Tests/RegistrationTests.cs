using System.IO;
using Sprinkler;
using Xunit;

namespace Sprinkler.Tests
{
    /// <summary>
    /// Jobs 5-7: the route tree (ConnectList) as the drag managers change it, and the route
    /// that GetRouteInfo builds from it. Files go to Define's folder beside Sprinkler.exe.
    /// </summary>
    public class RegistrationTests
    {
        public RegistrationTests()
        {
            Define def = new Define();
            Directory.CreateDirectory(def._xmlDirPath);
            File.Delete(def.connectInfo_Xml);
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

            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml).GetXMLObject();

            Assert.Single(read);
            Assert.Equal("畑1", read[0].Name);
            Assert.Equal(new[] { "親機", "中継1", "子機" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(read[0].Connect, c => c.Name)));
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

            ConnectList read = (ConnectList)new MyXmlSerializeFunc<ConnectList>(def.connectInfo_Xml).GetXMLObject();
            Assert.Equal(new[] { "親機", "中継2", "中継1", "子機" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(read[0].Connect, c => c.Name)));
        }
    }
}
