// Gantt_ASP's time items in the browser: drag an item sideways to move it, or at its right edge to
// resize it. Each item's <area> carries its client data (data-item: row key, layer, index, start and
// stop ticks, then left, top, right and bottom in the row image). The new time comes from the item's
// own rectangle and dates and goes back as a postback of the control named by data-postback.
(function () {
  var drag = null, dragged = false;
  document.addEventListener('mousedown', function (e) {
    var area = e.target, d = ((area.getAttribute && area.getAttribute('data-item')) || '').split('|');
    if (e.button !== 0 || d.length !== 9) return;
    var box = document.querySelector('img[usemap="#' + area.parentNode.name + '"]').getBoundingClientRect();
    var ghost = document.createElement('div'), left = box.left + window.scrollX + +d[5];
    ghost.style.cssText = 'position:absolute;border:1px dashed #000;pointer-events:none;left:' + left + 'px;top:'
      + (box.top + window.scrollY + +d[6]) + 'px;width:' + (d[7] - d[5]) + 'px;height:' + (d[8] - d[6]) + 'px';
    document.body.appendChild(ghost);
    drag = { d: d, x: e.clientX, dx: 0, ghost: ghost, left: left, width: d[7] - d[5], resize: d[7] - (e.clientX - box.left) <= 4,
      target: area.closest('[data-postback]').getAttribute('data-postback') };
    e.preventDefault();
  });
  document.addEventListener('mousemove', function (e) {
    if (!drag) return;
    drag.dx = e.clientX - drag.x;
    if (drag.resize) drag.ghost.style.width = Math.max(drag.width + drag.dx, 1) + 'px';
    else drag.ghost.style.left = drag.left + drag.dx + 'px';
  });
  document.addEventListener('mouseup', function () {
    if (!drag) return;
    var g = drag, d = g.d, start = BigInt(d[3]), stop = BigInt(d[4]), item = '|' + d[0] + '|' + d[1] + '|' + d[2] + '|';
    drag = null;
    document.body.removeChild(g.ghost);
    if (Math.abs(g.dx) < 2) return;
    dragged = true;
    var delta = BigInt(Math.round(g.dx * Number(stop - start) / Math.max(g.width, 1)));
    if (g.resize && stop + delta <= start) return; // as in the Gantt, a stop not after the start is refused
    __doPostBack(g.target, g.resize ? 'TimeItemClientResize' + item + start + '|' + (stop + delta)
      : 'TimeItemClientMove' + item + (start + delta));
  });
  // The click that ends a drag is not a click on the item as well.
  document.addEventListener('click', function (e) {
    if (dragged) { dragged = false; e.preventDefault(); e.stopPropagation(); }
  }, true);
})();
