// The site's one script: it loads the data files the exporter wrote (each calls Solnolio.load)
// and shows the people, their families and the surnames they bear.
var Solnolio = (function () {
  "use strict";
  var data = {}, waiting = {};
  var main = document.getElementById("main");

  function load(key, value) {
    data[key] = value;
    (waiting[key] || []).forEach(function (done) { done(value); });
    delete waiting[key];
  }

  // Loads a data file once, as a script, so the site also opens from a local folder.
  function need(key, path, done) {
    if (key in data) { done(data[key]); return; }
    if (!waiting[key]) {
      waiting[key] = [];
      var script = document.createElement("script");
      script.src = path;
      script.onerror = function () { clear(text("failed")); };
      document.head.appendChild(script);
    }
    waiting[key].push(done);
  }

  function text(key) {
    var words = data.site && data.site.t;
    return words && words[key] || key;
  }

  function el(tag, props) {
    var node = document.createElement(tag);
    Object.keys(props || {}).forEach(function (name) { node[name] = props[name]; });
    for (var i = 2; i < arguments.length; i++) {
      var child = arguments[i];
      if (child === null || child === undefined || child === "") continue;
      node.appendChild(typeof child === "string" ? document.createTextNode(child) : child);
    }
    return node;
  }

  function clear() {
    main.textContent = "";
    for (var i = 0; i < arguments.length; i++) {
      var child = arguments[i];
      if (child) main.appendChild(typeof child === "string" ? el("p", {}, child) : child);
    }
  }

  function person(i) {
    var persons = data.persons;
    if (i < 0 || i >= persons.id.length) return el("span", {}, text("unknownPartner"));
    return el("span", {},
      el("a", { href: "#p=" + persons.id[i] }, persons.n[i]),
      persons.l[i] ? el("span", { className: "life" }, " " + persons.l[i]) : null);
  }

  function rows(list) {
    var ul = el("ul");
    list.forEach(function (row) {
      ul.appendChild(el("li", {}, person(row[0]), row[1] ? el("span", { className: "label" }, " (" + row[1] + ")") : null));
    });
    return ul;
  }

  // ---------------------------------------------------------------- the people ------

  function showPeople(surname) {
    var persons = data.persons, site = data.site;
    var list = surname === null
      ? persons.id.map(function (_, i) { return i; })
      : (data.surnames.filter(function (s) { return s.n === surname; })[0] || { x: [] }).x;
    var ul = el("ul", { className: "people" });
    function fill(filter) {
      ul.textContent = "";
      var needle = filter.trim().toLocaleLowerCase();
      list.forEach(function (i) {
        if (!needle || persons.n[i].toLocaleLowerCase().indexOf(needle) >= 0) ul.appendChild(el("li", {}, person(i)));
      });
      if (!ul.firstChild) ul.appendChild(el("li", {}, text("noResults")));
    }
    var search = el("input", { type: "search", placeholder: text("searchPlaceholder") });
    search.oninput = function () { fill(search.value); };
    var surnames = el("p", { className: "surnames" });
    data.surnames.forEach(function (s) {
      surnames.appendChild(el("a", { href: "#s=" + encodeURIComponent(s.n) }, s.n + " (" + s.x.length + ")"));
    });
    clear(
      surname === null && site.welcome ? el("p", {}, site.welcome) : null,
      surname === null && site.start >= 0 ? el("p", {}, el("a", { href: "#p=" + persons.id[site.start] }, text("startHere"))) : null,
      el("h2", {}, surname === null ? text("people") : surname),
      surname === null ? el("p", {}, text("peopleIntro")) : null,
      surnames, search, ul);
    fill("");
  }

  // ---------------------------------------------------------------- one person ------

  function showPerson(i) {
    var batch = Math.floor(i / 250);
    clear(text("loading"));
    need("p" + batch, "data/p/" + batch + ".js", function (page) {
      need("sources", "data/sources.js", function () {
        need("media", "data/media.js", function () { drawPerson(i, page[i % 250]); });
      });
    });
  }

  function drawPerson(i, p) {
    var persons = data.persons;
    var page = el("article", { className: "person" });
    if (persons.q[i]) page.appendChild(el("img", { className: "portrait", src: persons.q[i], alt: persons.n[i] }));
    page.appendChild(el("h2", {}, persons.n[i]));
    if (persons.l[i]) page.appendChild(el("p", { className: "life" }, persons.l[i]));
    if (persons.x[i] === "1") page.appendChild(el("p", {}, text("livingNote")));
    if (persons.x[i] === "2") page.appendChild(el("p", {}, text("privateNote")));
    if (p.age) page.appendChild(el("p", {}, p.age));
    if (p.rel) page.appendChild(el("p", {}, p.rel));

    if (p.names && p.names.length) {
      var names = el("ul");
      p.names.forEach(function (n) {
        names.appendChild(el("li", {}, n[0] + ": " + n[1], n[2] ? el("span", { className: "date" }, " " + n[2]) : null));
      });
      page.appendChild(el("section", {}, el("h3", {}, text("otherNames")), names));
    }

    if (p.ev && p.ev.length) {
      var events = el("table", { className: "events" });
      p.ev.forEach(function (e) {
        var what = el("td", {}, e.t);
        if (e.w !== undefined) what.appendChild(el("span", {}, " ", e.lw ? e.lw + " " : "", person(e.w)));
        [e.v, e.x, e.k, e.a].forEach(function (more) { if (more) what.appendChild(el("div", { className: "label" }, more)); });
        (e.n || []).forEach(function (note) { what.appendChild(el("div", {}, note)); });
        if (e.c && e.c.length) what.appendChild(el("sup", {}, e.c.join(",")));
        events.appendChild(el("tr", {}, el("td", { className: "date" }, e.d || ""), what, el("td", {}, e.p || "")));
      });
      page.appendChild(el("section", {}, el("h3", {}, text("events")), events));
    }

    var family = el("section", {}, el("h3", {}, text("family")));
    if (p.par && p.par.length) family.appendChild(el("div", { className: "family" }, text("parents"), rows(p.par)));
    if (p.sib && p.sib.length) family.appendChild(el("div", { className: "family" }, text("siblings"), rows(p.sib)));
    (p.fam || []).forEach(function (f) {
      var union = el("div", { className: "family" },
        f.r ? el("span", { className: "label" }, f.r + " ") : null, person(f.p),
        f.o ? el("div", { className: "label" }, f.o) : null);
      if (f.c && f.c.length) union.appendChild(el("div", {}, text("children"), rows(f.c)));
      family.appendChild(union);
    });
    if (family.childNodes.length > 1) page.appendChild(family);

    if (p.no && p.no.length) {
      var notes = el("section", {}, el("h3", {}, text("notes")));
      p.no.forEach(function (note) { notes.appendChild(el("p", {}, note)); });
      page.appendChild(notes);
    }

    if (p.src && p.src.length) {
      var sources = el("ol");
      p.src.forEach(function (s) {
        var source = data.sources[s[0]] || {};
        sources.appendChild(el("li", {}, source.t || "", s[1] ? ", " + s[1] : "", s[2] ? ", " + s[2] : "",
          s[3] ? el("div", { className: "label" }, s[3]) : null));
      });
      page.appendChild(el("section", {}, el("h3", {}, text("sources")), sources));
    }

    if (p.med && p.med.length) {
      var media = el("section", { className: "media" }, el("h3", {}, text("media")));
      p.med.forEach(function (m) {
        var item = data.media[m] || { f: [] };
        item.f.forEach(function (file) {
          media.appendChild(el("a", { href: file.u, title: item.t || file.t || "" },
            file.s || file.k === "image" ? el("img", { src: file.s || file.u, alt: item.t || "" }) : item.t || file.u));
        });
      });
      page.appendChild(media);
    }
    clear(page);
    window.scrollTo(0, 0);
  }

  // ---------------------------------------------------------------- the start -------

  function route() {
    var hash = decodeURIComponent(location.hash.slice(1));
    if (hash.indexOf("p=") === 0) {
      var i = data.persons.id.indexOf(hash.slice(2));
      if (i >= 0) { showPerson(i); return; }
      clear(text("notFound"));
      return;
    }
    showPeople(hash.indexOf("s=") === 0 ? hash.slice(2) : null);
  }

  function start() {
    need("site", "data/site.js", function (site) {
      document.getElementById("subtitle").textContent = site.subtitle || "";
      document.getElementById("rights").textContent = site.rights || "";
      clear(text("loading"));
      need("persons", "data/persons.js", function () {
        need("surnames", "data/surnames.js", function () {
          window.onhashchange = route;
          route();
        });
      });
    });
  }

  setTimeout(start, 0);
  return { load: load };
})();
